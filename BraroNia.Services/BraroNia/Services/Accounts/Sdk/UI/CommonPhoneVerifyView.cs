/*
 * A reusable dialog that collects a phone number with a dial code, an SMS code and a password,
 * then passes them to whoever opened it. Callers configure it with the chained setters for title,
 * guide text, title image and direct close, then set the callbacks and show it. Sending a code
 * goes to AccountSdkController after a same-number check. The verify button only normalizes the
 * number and invokes VerifyPhoneResult, so any real check belongs to the caller's handler. The
 * send-button cooldown shares a freeze key and the static WaitSmsTextAction event with
 * ChangeEmailView.
 */
using System;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.Core.Libs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    /// <summary>
    /// Reusable phone verification dialog. VerifyPhoneResult and AfterHideView are cleared on every
    /// hide, so callers must set them again each time they show it. VerifyPhoneResult holds the
    /// handler of the latest opening only.
    /// </summary>
    public class CommonPhoneVerifyView : BaseUIView
    {
        
        public GameObject ChangePhoneImageGa;
        public GameObject BindPhoneImageGa;
        public GameObject SercurityVerifyImageGa;
        /// <summary>
        /// Arguments are a flag, the normalized account, the password and the SMS code; this class
        /// invokes it only with true.
        /// </summary>
        public Action<bool, string,string, string> VerifyPhoneResult;
        /// <summary>
        /// Invoked once inside HideView and then set to null.
        /// </summary>
        public event Action AfterHideView;
        public GameObject MaskGo;

        TMP_Text TitleText;
        TMP_Text GuideText;
        TMP_Text IntervalText;
        
        Button ExitBtn;
        Button SendSmsBtn;
        Button VerifySmsCodeBtn;
        public TMP_InputField PhoneNumberInputField;
        public TMP_InputField SmsInputField;
        PhoneCodeSelectorComponent phoneCodeSelector;
        public TMP_InputField PasswordInputField;
        Button CloseBtn;
        /// <summary>
        /// The three title images that SetTitleGa switches among.
        /// </summary>
        GameObject[] ImageGas;

        public Sprite NormalSprite;
        public Sprite HideSprite;
        /// <summary>
        /// Set by SetDirectClose and run by the close button after hiding; ClickCloseBtn does not
        /// clear it.
        /// </summary>
        Action onDirectClose;
        public override void InitView()
        {
            var TitleTrans = transform.Find("Title");
            TitleText = TitleTrans.Find("Text").GetComponent<TMP_Text>();
            ExitBtn = TitleTrans.Find("ExitBtn").GetComponent<Button>();
            CloseBtn = TitleTrans.Find("CloseBtn").GetComponent<Button>();
            MaskGo = transform.Find("Mask").gameObject;
            ChangePhoneImageGa = TitleTrans.Find("ChangePhoneImage").gameObject;
            BindPhoneImageGa = TitleTrans.Find("BindPhoneImage").gameObject;
            SercurityVerifyImageGa = TitleTrans.Find("SercurityVerifyImage").gameObject;
            
            ImageGas = new GameObject[]
                { ChangePhoneImageGa, BindPhoneImageGa, SercurityVerifyImageGa };
            var contentTrans = transform.Find("Content");
            GuideText = contentTrans.Find("GuideText").GetComponent<TMP_Text>();
            IntervalText = contentTrans.Find("IntervalTextContent/IntervalText").GetComponent<TMP_Text>();
            SendSmsBtn = contentTrans.Find("SmsContent/SendSmsBtn").GetComponent<Button>();
            VerifySmsCodeBtn = contentTrans.Find("VerifySmsCodeBtn").GetComponent<Button>();
            PhoneNumberInputField = contentTrans.Find("PhoneNumberInputField").GetComponent<TMP_InputField>();
            // GetOrAddComponent adds the selector when the prefab lacks one. It is then given its
            // default setup and a 396 by 45 item size.
            phoneCodeSelector = contentTrans.Find("PhoneCodeSelector").GetOrAddComponent<PhoneCodeSelectorComponent>();
            phoneCodeSelector.UseDefaultInitliaze();
            phoneCodeSelector.itemSize = new Vector2(396f, 45f);
            SmsInputField = contentTrans.Find("SmsContent/SmsInputField").GetComponent<TMP_InputField>();
            PasswordInputField = contentTrans.Find("PasswordInputField").GetComponent<TMP_InputField>();
            NormalSprite = SendSmsBtn.image.sprite;
            HideSprite = SendSmsBtn.transform.Find("DisableImage").GetComponent<Image>().sprite;
            ExitBtn.onClick.AddListener(ClickExitBtn);
            CloseBtn.onClick.AddListener(ClickCloseBtn);
            SendSmsBtn.onClick.AddListener(ClickSendSmsBtn);
            VerifySmsCodeBtn.onClick.AddListener(ClickVerifySmsCodeBtn);
            // Both texts start hidden; the guide text appears only through SetGuideText.
            IntervalText.gameObject.SetActive(false);
            GuideText.gameObject.SetActive(false);

            //showinterval
            CommonUiUtil.WaitSmsTextAction += ShowSmsIntervalText;
            // Example: an unfreeze time 20 s from now gives a delta of 20, and the send button
            // starts a 20 s countdown.
            var unfrezeTime =FrequentCheckUtil.GetUnFreezeTime("SendSmsCodeTag");
            if (unfrezeTime.Item1 && SendSmsBtn.interactable)
            {
                var delta = unfrezeTime.Item2 - DateTime.Now;
                if (delta.TotalSeconds > 0) ShowSmsIntervalText((float)delta.TotalSeconds);
            }
            
             //locailize
             GetPlaceholderText(PhoneNumberInputField).AddLocalize("cloudsave/cell_number");
             GetPlaceholderText(SmsInputField).AddLocalize("cloudsave/enter_verification_code");
             SendSmsBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/send_sms");
             VerifySmsCodeBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/verify_now");
             GetPlaceholderText(PasswordInputField).AddLocalize("cloudsave/password");
             phoneCodeSelector.transform.Find("SecondLevelView/Header/SearchBar/InputField/Placeholder").GetComponent<TMP_Text>().AddLocalize("common/enter_text");
             // Runs on every change and keeps the SMS field at 6 characters at most.
             SmsInputField.onValueChanged.AddListener((a)=>UiUtil.LimitInputFieldLength(SmsInputField,a,6));
             base.InitView();
        }

        /// <summary>
        /// Only the image equal to the argument is activated. Passing null or any object outside
        /// ImageGas hides all three.
        /// </summary>
        public void SetTitleGa(GameObject ga)
        {
            foreach (var item in ImageGas)
            {
                item.gameObject.SetActive(ga == item);
            }
        }

        public void OnDestroy()
        {
            CommonUiUtil.WaitSmsTextAction -= ShowSmsIntervalText;
        }

        void ShowSmsIntervalText(float seconds)
        {
            CloudSaveUiUtil.ShowIntervalBtnText(seconds, SendSmsBtn, null, NormalSprite, HideSprite);
        }
        void ClickExitBtn()
        {
            HideView();
            AccountSdkUIFacade.GetAccountSdkUIFacade().ClickDataBtn();
        }
        /// <summary>
        /// Unlike the exit button, this does not return to the data screen. It restores the exit
        /// button so the next opening shows it unless SetDirectClose is called again.
        /// </summary>
        void ClickCloseBtn()
        {
            HideView();
            onDirectClose?.Invoke();
            ExitBtn.gameObject.SetActive(true);
            CloseBtn.gameObject.SetActive(false);
        }
        
        async void ClickSendSmsBtn()
        {
            // The raw field text is compared before NormalizeAccount, so a number matches only
            // when typed exactly as stored.
            if (AccountStateManager.Instance.State.View.LastLoginAccount == PhoneNumberInputField.text)
            {
                var msg = Core.Libs.Singleton<Localize.Localization>.Instance.GetNetLocalization(
                    "cloudsave/change_phonenumber_different",
                    "请修改不同的手机号");
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, msg, 4f);
                return;
            }
            
            // Sends the normalized account, so a national number gets the selected dial-code
            // prefix.
            await AccountSdkController.SendSmsCode(NormalizeAccount(PhoneNumberInputField.text));
        }

        /// <summary>
        /// Trims the field in place, and checks the trimmed argument for a national number.
        /// Example: dial code 44 selected and input " 12345678" returns "+44 12345678". Other input
        /// is returned unchanged.
        /// </summary>
        string NormalizeAccount(string account)
        {
            if (!String.IsNullOrEmpty(PhoneNumberInputField.text))
            {
                PhoneNumberInputField.text = PhoneNumberInputField.text.Trim();
            }

            if (RegexUtil.IsNationalPhoneNumber(account.Trim()))
            {
                return "+" + phoneCodeSelector.GetSelectedPhoneCode() + " " + PhoneNumberInputField.text;
            }

            return account;
        }

        /// <summary>
        /// Nothing is sent or hidden here; with no handler set, the click does nothing.
        /// </summary>
        void ClickVerifySmsCodeBtn()
        {
            var account=NormalizeAccount(PhoneNumberInputField.text);
            VerifyPhoneResult?.Invoke(true, account, PasswordInputField.text, SmsInputField.text);
        }

        /// <summary>
        /// Returns this so setters chain, for example SetTitleText(t).SetGuideText(g).
        /// </summary>
        public CommonPhoneVerifyView SetTitleText(string text)
        {
            TitleText.text = text;
            return this;
        }

        public CommonPhoneVerifyView SetGuideText(string text)
        {
            GuideText.gameObject.SetActive(true);
			GuideText.text = text;
            return this;
        }

        public CommonPhoneVerifyView HideGuideText()
        {
            GuideText.gameObject.SetActive(false);
            return this;
        }

        /// <summary>
        /// Swaps the exit button for the close button and stores the callback that the close button
        /// runs.
        /// </summary>
        public CommonPhoneVerifyView SetDirectClose(Action onDirectClose)
        {
            ExitBtn.gameObject.SetActive(false);
            CloseBtn.gameObject.SetActive(true);
            this.onDirectClose = onDirectClose;
            return this;
        }

        public override void ShowView(params object[] objects)
        {
            // The selector's tip language follows the game language on every opening, after the
            // base view is shown.
            base.ShowView(objects);
            phoneCodeSelector.SetTipsLanguage(AccountStateManager.Instance.Core.Context.GameLang);
            PhoneNumberInputField.textComponent?.SetAllDirty();
            SmsInputField.textComponent?.SetAllDirty();
            PasswordInputField.textComponent?.SetAllDirty();
        }

        public override void HideView(params object[] objects)
        {
            // VerifyPhoneResult is cleared before AfterHideView runs. An exception from that
            // callback is logged and swallowed, so the event is still cleared and the dial-code
            // list is still closed.
            base.HideView(objects);
            VerifyPhoneResult = null;
            PhoneNumberInputField.text = string.Empty;
            SmsInputField.text = string.Empty;
            PasswordInputField.text = string.Empty;
            try
            {
                AfterHideView?.Invoke();
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"CommonPhoneVerifyView AfterHideView Err {e}");
            }

            AfterHideView = null;
            phoneCodeSelector.CloseSecondLevelView();
        }

        /// <summary>
        /// Tries the placeholder as a TMP_Text, then as a component lookup, and throws a
        /// MissingComponentException naming the field when neither works.
        /// </summary>
        static TMP_Text GetPlaceholderText(TMP_InputField inputField)
        {
            var text = inputField?.placeholder as TMP_Text ?? inputField?.placeholder?.GetComponent<TMP_Text>();
            if (text == null)
            {
                throw new MissingComponentException((inputField?.name ?? "InputField") + " placeholder text is missing.");
            }
            return text;
        }
    }
}
