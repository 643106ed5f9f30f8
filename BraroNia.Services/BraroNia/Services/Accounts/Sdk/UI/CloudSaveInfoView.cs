/*
 * Shows the account and cloud-save explanation panel. InitView wires the exit and info buttons and
 * picks the layout by login type. For an OAuth-only account the button row is shown and the scroll
 * view's bottom offset is raised to make room for it. Otherwise the row is hidden and the offset
 * is 30 on both axes. SolveCnText sets the detail text now and again on each localization event
 * until OnDestroy removes the handler, and ShowView scrolls back to the top.
 */
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.Core.Libs;
using Libs.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class CloudSaveInfoView : BaseUIView
    {
        public Button ExitBtn;
        public Button CloudSaveInfoBtn;
        public TMP_Text DetailText;
        /// <summary>
        /// Public and static, so other code can change the address the info button opens.
        /// </summary>
        public static string CloudSaveWebUrl = "http://www.game-studio.example/zh/game/cloud-save";
        public ScrollRect scrollRect;

        public override void InitView()
        {
            ExitBtn = transform.Find("Title/ExitBtn").GetComponent<Button>();
            CloudSaveInfoBtn = transform.Find("Content/Btns/CloudSaveInfoBtn").GetComponent<Button>();
            
            scrollRect = transform.Find("Content/Scroll View").GetComponent<ScrollRect>();
            DetailText = scrollRect.transform.Find("Viewport/Content/Text").GetComponent<TMP_Text>();
            ExitBtn.onClick.AddListener(ClickExitBtn);
            CloudSaveInfoBtn.onClick.AddListener(ClickCloudSaveInfoBtn);

            var fixText = scrollRect.GetComponent<RectTransform>();
            if (AccountStateManager.Instance.OnlyLoginByOAuth())
            {
                CloudSaveInfoBtn.transform.parent.gameObject.SetActive(true);
                // offsetMin is the bottom-left corner: x 30 keeps the left margin, and y 138.85
                // lifts the scroll view's bottom above the shown button row.
                fixText.offsetMin = new Vector2(30f, 138.85f);
            }
            else
            {
                CloudSaveInfoBtn.transform.parent.gameObject.SetActive(false);
                fixText.offsetMin = new Vector2(30, 30);
            }
            

            // Called once here so the text is set before any language-change event arrives.
            SolveCnText();
            
            Singleton<Localization>.Instance.OnLocalizeEvent += SolveCnText;
            transform.Find("Title/Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/account&cloudsave");
            // SolveCnText keeps the channel-account text of an OAuth-only account, so the plain
            // account text is bound only for the others.
            if (!AccountStateManager.Instance.OnlyLoginByOAuth())
            {
                DetailText.AddLocalize("cloudsave/braronia_account_info");
            }
            CloudSaveInfoBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/more_cloudsave_info");
            base.InitView();
        }
        
        

        void SolveCnText()
        {
            if (AccountStateManager.Instance.OnlyLoginByOAuth())
            {
                // The current language is compared with the names of the two Chinese enum values.
                if (Singleton<Localization>.Instance.CurrentLanguage ==
                    ClientLanguage.Chinese.ToString() ||
                    Singleton<Localization>.Instance.CurrentLanguage ==
                    ClientLanguage.ChineseTraditional.ToString())
                {
                    // Both branches read the same key, but the second argument differs: empty for
                    // a Chinese UI, the Chinese enum name otherwise.
                    DetailText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/braronia_channel_account_info", string.Empty);
                }
                else
                {
                    DetailText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/braronia_channel_account_info",
                        ClientLanguage.Chinese.ToString());
                }
            }
            else
            {
                DetailText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/braronia_account_info", string.Empty);
            }
        }

        public override void ShowView(params object[] objects)
        {
            // A normalized position of 1 is the top, so each opening starts at the beginning of
            // the text.
            scrollRect.verticalNormalizedPosition = 1;
            base.ShowView(objects);
        }

        public void OnDestroy()
        {
            Singleton<Localization>.Instance.OnLocalizeEvent -= SolveCnText;
        }

        void ClickExitBtn()
        {
            HideView();
        }

        void ClickCloudSaveInfoBtn()
        {
            // Application.OpenURL hands the address to the platform to open outside the game.
            Application.OpenURL(CloudSaveWebUrl);
        }
    }

}
