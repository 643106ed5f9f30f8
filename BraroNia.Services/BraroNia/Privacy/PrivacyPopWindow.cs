/*
 * Shows the privacy agreement dialog from a Resources prefab, filling its title, body and button
 * labels from the "modalConfig" object of the asset JSON that PrivacyViewManager supplies.
 * Agreement names in the body become hyperlinks. Clicking one fetches the page with the manager's
 * HTTP client and shows it in the manager's webview, either as loaded HTML or by opening the URL
 * directly. The buttons shown depend on the stored grant state: agree and exit before consent,
 * cancel and reset after it. Agree, exit and reset report back to PrivacyViewManager and destroy
 * the window, while cancel only hides it so the same instance can be shown again.
 */
using BraroNia.Common.UI;
using BraroNia.Utils.TMPExtension;
using BraroNia.Webview;
using CoreKit.Agent;
using CoreKit.Config;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Privacy
{
    /// <summary>
    /// 隐私弹窗协议弹窗
    /// </summary>
    internal class PrivacyPopWindow : MonoBehaviour
    {
        //标题文字
        private TMP_Text m_titleText;

        //拒绝按钮文字
        private TMP_Text m_buttonRefuseText;

        //同意按钮文字
        private TMP_Text m_buttonAgreeText;

        //取消按钮文字
        private TMP_Text m_buttonCancelText;
        //重置按钮文字
        private TMP_Text m_buttonResetText;

        //拒绝按钮
        private Button m_buttonRefuse;

        //同意按钮
        private Button m_buttonAgree;

        //取消按钮
        private Button m_buttonCancel;
        //重置按钮
        private Button m_buttonReset;
        //内容
        private HyperLinkTMP m_contenText;

        //显式在关闭时回调
        private Action closeCb;
        
        private const string PREFAB_PATH = "Prefabs/PrivacyPopWindow";
        /// <summary>
        /// Both Instance and Awake set this, so a window instantiated some other way also becomes
        /// the shared one. After agree, exit or reset destroy the window, it compares equal to
        /// null, and the next Instance call builds a fresh window.
        /// </summary>
        private static PrivacyPopWindow m_instance;
        private static GameObject prefabCache = null;
        private JToken modalConfigJObject;
        private JObject assetJObject;

        private Canvas m_Canvas;

        /// <summary>
        /// On first use, loads and instantiates the prefab, adds this component and leaves the
        /// object inactive until Show. When the prefab is missing it logs an error and returns
        /// null, so callers must check the result for null.
        /// </summary>
        public static PrivacyPopWindow Instance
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
                    m_instance = go.AddComponent<PrivacyPopWindow>();
                    go.SetActive(false);
                }

                return m_instance;
            }
        }
        
        /// <summary>
        /// Finds the child widgets by fixed hierarchy paths. If any of them is renamed or moved in
        /// the prefab, Find returns null and the GetComponent call on it throws.
        /// </summary>
        private void Awake()
        {
            m_instance = this;
            //标题
            m_titleText = transform.Find("title").GetComponent<TMP_Text>();
            //同意按钮
            m_buttonAgree = transform.Find("content/agreeButton").GetComponent<Button>();
            m_buttonAgreeText = m_buttonAgree.transform.Find("Text").GetComponent<TMP_Text>();
            m_buttonAgree.onClick.AddListener(OnAgreeBtnClick);
            //拒绝按钮
            m_buttonRefuse = transform.Find("content/refuseButton").GetComponent<Button>();
            m_buttonRefuseText = m_buttonRefuse.transform.Find("Text").GetComponent<TMP_Text>();
            m_buttonRefuse.onClick.AddListener(OnRefuseBtnClick);

            //取消按钮

            m_buttonCancel = transform.Find("content/cancelButton").GetComponent<Button>();
            m_buttonCancel.onClick.AddListener(OnCancelClick);
            m_buttonCancelText = m_buttonCancel.transform.Find("Text").GetComponent<TMP_Text>();
            m_buttonReset = transform.Find("content/resetButton").GetComponent<Button>();
            m_buttonReset.onClick.AddListener(OnResetClick);
            m_buttonResetText = m_buttonReset.transform.Find("Text").GetComponent<TMP_Text>();
            m_contenText = transform.Find("content/Scroll View/Viewport/Content").GetComponent<HyperLinkTMP>();
            // Removing the listener first keeps OnHyperlinkTextInfo from being registered twice,
            // because OnEnable repeats the same remove-then-add pair right after Awake.
            m_contenText.RemoveHyperLinkClickListener(OnHyperlinkTextInfo);
            m_contenText.AddHyperLinkClickListener(OnHyperlinkTextInfo, null);
        }
        private void OnEnable()
        {
            m_contenText.RemoveHyperLinkClickListener(OnHyperlinkTextInfo);
            m_contenText.AddHyperLinkClickListener(OnHyperlinkTextInfo, null);
        }

        private void OnDisable()
        {
            m_contenText.RemoveHyperLinkClickListener(OnHyperlinkTextInfo);
        }

        /// <summary>
        /// Strips quotes from the link, then tries to load the page body itself. A non-empty body
        /// goes to the webview as HTML with the cleaned URL as its base. A failure or an empty body
        /// falls back to letting the webview load the URL directly. Both paths pass the build's
        /// usePDns flag.
        /// </summary>
        private async void OnHyperlinkTextInfo(HyperLinkTMP.HyperlinkInfoTMP hyperlinkInfo)
        {
            var alreadyUrl = ProcessLink(hyperlinkInfo.linkUrl);
            var result = await GetHTMLString(alreadyUrl);
            var webview = PrivacyViewManager.Instance.GetWebviewClient();
            if (!string.IsNullOrEmpty(result))
            {
                Debug.Log($"Privacy Get By Safe");
                webview.LoadHTMLString(result, alreadyUrl, false);
                webview.Show
                (
                    new OverrideWebviewSetting()
                    {
                        OpenPdns = SdkConfigManager.gameConfig.Distro.BuildConfig.usePDns,
                    }
                );
            }
            else
            {
                webview.ShowOrCreateWebview(alreadyUrl, new OverrideWebviewSetting()
                {
                    OpenPdns = SdkConfigManager.gameConfig.Distro.BuildConfig.usePDns,
                });
            }
        }
        /// <summary>
        /// Returns the body only for HTTP 200. Any other status, and any exception from the
        /// request, gives null, which callers treat as "open the URL directly".
        /// </summary>
        public async Task<string> GetHTMLString(string url)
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
        /// Removes every double quote, so a value of "\"u\"" becomes "u". A null or empty link is
        /// logged and returned unchanged.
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
        /// Shows a confirm dialog whose second button withdraws consent through AgentHub and then
        /// runs the manager's refuse path. This window runs closeCb and is destroyed at once,
        /// without waiting for the user's choice.
        /// </summary>
        private void OnResetClick()
        {
            CommonUIUtils.ShowWindowTwoButton(modalConfigJObject["warningTitle"].ToString(),
            modalConfigJObject["warningDesc"].ToString(),
            modalConfigJObject["cancelButton"].ToString(),
            modalConfigJObject["resetAndExitButton"].ToString(), null, () =>
            {
                AgentHub.Instance.recvDisAgreePrivacy("");
                PrivacyViewManager.Instance.OnRefuseBtnClick();
            });
            closeCb?.Invoke();
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Hides rather than destroys, so the instance keeps its filled texts for the next Show.
        /// </summary>
        private void OnCancelClick()
        {
            closeCb?.Invoke();
            this.gameObject.SetActive(false);
        }

        private void Start()
        {
            InitViewWithData();
        }

        private void Update()
        {
        }

        public void SetHyperLinkColor(Color color)
        {
            m_contenText.SetHyperLinkColorHtml(color);
        }

        /// <summary>
        /// Attaches the window under parent without keeping its world position, then sets the
        /// Canvas sorting order (default 32767, Int16.MaxValue) and activates it. The cb callback
        /// runs when cancel or reset closes the window, not on agree or exit.
        /// </summary>
        public void Show(Transform parent = null, int sortingOrder = Int16.MaxValue,Action cb=null)
        {
            if (parent != null)
            {
                transform.SetParent(parent,false);
            }
            m_Canvas = this.transform.GetComponent<Canvas>();
            if (m_Canvas != null)
            {
                m_Canvas.sortingOrder = sortingOrder;
            }
            this.transform.gameObject.SetActive(true);
            closeCb = cb;
        }


        private void OnRefuseBtnClick()
        {
            PrivacyViewManager.Instance.OnRefuseBtnClick();
            Destroy(gameObject);
        }

        private void OnAgreeBtnClick()
        {
            PrivacyViewManager.Instance.OnAgreeBtnClick();
            Destroy(gameObject);
        }

        /// <summary>
        /// Runs once, from Start. The "modalConfig" value is turned into text and parsed again, so
        /// it may be a nested object or a JSON string, but either way it must describe an object or
        /// JObject.Parse throws. A missing label key leaves the matching text null.
        /// </summary>
        private void InitViewWithData()
        {
            assetJObject = PrivacyViewManager.Instance.GetAssetJObject();
            modalConfigJObject = JObject.Parse(assetJObject["modalConfig"].ToString());
            if (modalConfigJObject != null)
            {
                m_titleText.text = modalConfigJObject["title"]?.ToString();
                m_contenText.text = ParseTextToHyperLinkText(modalConfigJObject["text"]?.ToString());


                m_buttonAgreeText.text = modalConfigJObject["agreeButton"]?.ToString();
                m_buttonRefuseText.text = modalConfigJObject["exitButton"]?.ToString();
                m_buttonCancelText.text = modalConfigJObject["cancelButton"]?.ToString();

                m_buttonResetText.text = modalConfigJObject["disagreeButton"]?.ToString();
                // If consent was already granted, only cancel and reset (withdraw) are offered;
                // otherwise only agree and exit.
                if (PrivacyViewManager.Instance.GetLocalGrantState())
                {
                    m_buttonAgree.gameObject.SetActive(false);
                    m_buttonRefuse.gameObject.SetActive(false);
                    m_buttonCancel.gameObject.SetActive(true);
                    m_buttonReset.gameObject.SetActive(true);
                }
                else
                {
                    m_buttonAgree.gameObject.SetActive(true);
                    m_buttonRefuse.gameObject.SetActive(true);
                    m_buttonCancel.gameObject.SetActive(false);
                    m_buttonReset.gameObject.SetActive(false);
                }
                
            }
        }

        /// <summary>
        /// Links only spans bracketed by 《 and 》 whose exact text matches an agreement name and
        /// whose isAuthorized is true. Any other span stays plain text, with an error or warning
        /// logged. Boolean.Parse throws if isAuthorized is not true/false text.
        /// </summary>
        private string ParseTextToHyperLinkTextOld(string src)
        {
            var resultStr = src;
            var jsonArray = assetJObject["agreements"].ToList();
            foreach (Match match in Regex.Matches(src, "《[^》]+》"))
            {
                var config = jsonArray.Find((jt) => { return jt["name"].ToString() == match.Value; });
                if (config != null)
                {
                    if (Boolean.Parse(config["isAuthorized"].ToString()))
                    {
                        var linkStr = string.Format("<a href=\"{0}\">{1}</a>", config["url"], match.Value);
                        resultStr = resultStr.Replace(match.Value, linkStr);
                    }
                    else
                    {
                        Debug.LogError($"出现在授权展示弹窗中的{match.Value}的isAuthorized属性被设置为了false,请检查");
                    }
                }
                else
                {
                    Debug.LogWarning($"在jsonAsset中，未找到{match.Value}的相关配置，jsonAsset为{jsonArray}");
                }
            }

            return resultStr;
        }

        /// <summary>
        /// Replaces every occurrence of each agreement name with an anchor to its url, whatever its
        /// isAuthorized value. For example, with name "Terms" and url "u", "Read Terms" becomes
        /// "Read &lt;a href=\"u\"&gt;Terms&lt;/a&gt;".
        /// </summary>
        private string ParseTextToHyperLinkText(string src)
        {
            var resultStr = src;
            var agreements = assetJObject["agreements"].ToList();


            agreements.ForEach((jt) =>
            {
                var innerLinkStr = string.Format("<a href=\"{0}\">{1}</a>", jt["url"],
                    jt["name"].ToString());
                resultStr = resultStr.Replace(jt["name"].ToString(), innerLinkStr);
            });

            return resultStr;
        }
    }
}
