/*
 * Lists the privacy agreements from the asset JSON that PrivacyViewManager provides, splitting
 * them by their isAuthorized flag. All authorized agreements are joined into one row on the
 * prefab's template item, and that row opens the privacy pop window. Each unauthorized agreement
 * gets its own cloned row, which opens its page in the webview, fetched as HTML when possible and
 * by URL otherwise. Start wires the close button and builds the rows, so content appears on the
 * first frame after Show activates the window. Closing runs the callback and destroys the window.
 */
using BraroNia.Utils.TMPExtension;
using BraroNia.Webview;
using CoreKit.Config;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BraroNia.Privacy
{
    public class PrivacySumWindow : MonoBehaviour
    {
        public TMP_Text titleText;

        public Image bg;

        public Image unitBg;

        public TMP_Text unitText;

        private Button unitBtn;

        private Button closeBtn;

        private Action closeCallback;

        public Image closeBtnImage;

        private const string PREFAB_PATH = "Prefabs/PrivacySumWindow";
        /// <summary>
        /// Only Instance assigns this. After the close button destroys the window, it compares
        /// equal to null, and the next Instance call makes a new window.
        /// </summary>
        private static PrivacySumWindow m_instance;
        private static GameObject prefabCache = null;
        private JObject assetJObject;
        private JToken agreementsList;
        private List<JToken> isAuthorizedList;
        private List<JToken> noAuthorizedList;

        public static PrivacySumWindow Instance
        {
            get
            {
                if (m_instance == null)
                {
                    prefabCache = Resources.Load<GameObject>(PREFAB_PATH);
                    if (prefabCache == null)
                    {
                        Debug.LogError($"path:{PREFAB_PATH}没有找到隐私弹窗的预制体");
                        return null;
                    }

                    var go = Instantiate(prefabCache);
                    m_instance = go.AddComponent<PrivacySumWindow>();
                    go.SetActive(false);
                }

                return m_instance;
            }
        }

        /// <summary>
        /// The item under Content is a hidden template. HandleNeedAuth reuses it for the authorized
        /// row and HandleNoAuth clones it, so it must exist at this path in the prefab.
        /// </summary>
        private void Awake()
        {
            titleText = this.transform.Find("bg/title").GetComponent<TMP_Text>();
            bg = this.transform.Find("bg").GetComponent<Image>();
            unitBg = this.transform.Find("bg/Scroll View/Viewport/Content/item/Image").GetComponent<Image>();
            unitText = this.transform.Find("bg/Scroll View/Viewport/Content/item/Text").GetComponent<TMP_Text>();
            unitBtn = this.transform.Find("bg/Scroll View/Viewport/Content/item").GetComponent<Button>();
            unitBtn.gameObject.SetActive(false);
            closeBtnImage = transform.Find("bg/close/Image").GetComponent<Image>();
            closeBtn = transform.Find("bg/close").GetComponent<Button>();
            
        }

        private void Start()
        {
            closeBtn.onClick.AddListener(() =>
            {
                closeCallback?.Invoke();
                Destroy(this.gameObject);
            });
            InitWithData();
        }

        /// <summary>
        /// HandleData must run first because the two Handle methods read the lists it fills. When
        /// "agreements" is absent, no rows are built and only an error is logged.
        /// </summary>
        private void InitWithData()
        {
            assetJObject = PrivacyViewManager.Instance.GetAssetJObject();
            agreementsList = assetJObject["agreements"];
            if (agreementsList != null)
            {
                HandleData();
                HandleNeedAuth();
                HandleNoAuth();
            }
            else
            {
                Debug.LogError("下发的隐私json中，不存在字段agreements的值" + assetJObject?.ToString());
            }
        }

        /// <summary>
        /// Each clone is appended as the last child of the template's parent, so it follows the
        /// authorized row. Each lambda captures its own itemConfig from the foreach, so each row
        /// opens its own agreement.
        /// </summary>
        private void HandleNoAuth()
        {
            foreach (var itemConfig in noAuthorizedList)
            {
                var go = GameObject.Instantiate(unitBtn.gameObject, unitBtn.transform.parent);
                go.SetActive(true);
                go.transform.localScale=Vector3.one;
                var text = go.transform.Find("Text").GetComponent<TMP_Text>();
                text.text = itemConfig["name"].ToString();
                go.transform.GetComponent<Button>().onClick
                    .AddListener(() => { OnItemClick(itemConfig); });
                
            }
        }
        /// <summary>
        /// Follows the same fetch-or-open flow as the pop window's link handler, but also sets
        /// WebviewOrientation.None on both paths.
        /// </summary>
        private async void OnItemClick(JToken config)
        {
            var linkStr = config["url"].ToString();
            var alreadyUrl = ProcessLink(linkStr);
            var result = await GetHTMLString(alreadyUrl);
            var webview = PrivacyViewManager.Instance.GetWebviewClient();
            if (!string.IsNullOrEmpty(result))
            {
                webview.LoadHTMLString(result, alreadyUrl, false);
                webview.Show
                (
                    new OverrideWebviewSetting()
                    {
                        OpenPdns = SdkConfigManager.gameConfig.Distro.BuildConfig.usePDns,
                        WebviewOrientation = WebviewOrientation.None,
                    }
                );
            }
            else
            {
                webview.ShowOrCreateWebview(alreadyUrl, new OverrideWebviewSetting()
                {
                    OpenPdns = SdkConfigManager.gameConfig.Distro.BuildConfig.usePDns,
                    WebviewOrientation = WebviewOrientation.None,
                });
            }
        }

        /// <summary>
        /// Returns null on a non-200 status or any exception, which sends OnItemClick to the
        /// direct-URL path.
        /// </summary>
        private async Task<string> GetHTMLString(string url)
        {
            try
            {
                // 尝试获取URL内容
                var response = await PrivacyViewManager.Instance.agreementClient._httpClient.GetAsync(url).ConfigureAwait(false);

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return await response.Content.ReadAsStringAsync(); // 返回URL的内容
                }
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Strips every double quote. A null or empty link is logged and returned as is.
        /// </summary>
        private string ProcessLink(string linkStr)
        {
            if (string.IsNullOrEmpty(linkStr))
            {
                // Must not be null
                Debug.LogError("错误，链接为空");
                return linkStr;
            }

            return linkStr.Replace("\"", "");
        }

        /// <summary>
        /// Joins the names with no separator and puts a conjunction before the last one: one word
        /// when there are exactly two names, another for three or more. For example, names A, B and
        /// C give "AB" + conjunction + "C", and a single name stands alone. The row is shown even
        /// when the list is empty, with empty text.
        /// </summary>
        private void HandleNeedAuth()
        {
            string text = String.Empty;
            ushort count = 0;
            foreach (var config in isAuthorizedList)
            {
                var displayName = config["name"].ToString();
                if (count == isAuthorizedList.Count - 1 && isAuthorizedList.Count > 2)
                {
                    displayName = "以及" + displayName;
                }
                else if (count == isAuthorizedList.Count - 1 && isAuthorizedList.Count == 2)
                {
                    displayName = "和" + displayName;
                }
                text += displayName;
                count++;
            }

            unitBtn.gameObject.SetActive(true);
            unitText.text = text;
            unitBtn.onClick.AddListener(() =>
            {
                PrivacyViewManager.Instance.ShowPopWindow(Int16.MaxValue, null);
            });
        }

        /// <summary>
        /// Each isAuthorized value must parse with Boolean.Parse ("true" or "false", in any case);
        /// otherwise this throws and no rows are built.
        /// </summary>
        private void HandleData()
        {
            isAuthorizedList = new List<JToken>();
            noAuthorizedList = new List<JToken>();
            foreach (var itemConfig in agreementsList)
            {
                if (Boolean.Parse(itemConfig["isAuthorized"].ToString()))
                {
                    isAuthorizedList.Add(itemConfig);
                }
                else
                {
                    noAuthorizedList.Add(itemConfig);
                }
            }
        }

        private void Update()
        {
        }

        private Canvas m_Canvas;

        /// <summary>
        /// The cb callback runs only when the close button is pressed, just before the window is
        /// destroyed. Sorting order defaults to 32767 (Int16.MaxValue).
        /// </summary>
        public void Show(Transform parent = null, int sortingOrder = Int16.MaxValue, Action cb = null)
        {
            if (parent != null)
            {
                transform.SetParent(parent, false);
            }

            m_Canvas = this.transform.GetComponent<Canvas>();
            if (m_Canvas != null)
            {
                m_Canvas.sortingOrder = sortingOrder;
            }
            closeCallback = cb;
            this.transform.gameObject.SetActive(true);
        }
    }
}
