/*
 * Lets the player request a verification code for a new email address, then submit that address
 * with a password and the code to change the account email. InitView must run first: it finds each
 * control by its child path, hooks the shared code-cooldown callback and the button handlers, and
 * binds the localization keys. ShowView fills the current-email field from the account state, or
 * hides that field when the account has no email. HideView clears the three entered fields. Both
 * requests go through AccountSdkController, and the view closes itself only when the change
 * reports success.
 */
using System;
using System.Diagnostics;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class ChangeEmailView : BaseUIView
    {
        public TMP_InputField EmailInputField;
        public TMP_InputField NewEmailInputField;
        public TMP_InputField PasswordInputField;
        public TMP_InputField VerificationCodeInputField;
        public Button ExitBtn;
        public Button SendVerificationCodeBtn;
        public Button ChangeEmailBtn;
        public GameObject PasswordDiffGa;
        /// <summary>
        /// This sprite and HideSprite are read from the send button in InitView and passed to the
        /// cooldown helper for the button's normal and waiting looks.
        /// </summary>
        public Sprite NormalSprite;
        public Sprite HideSprite;
        public override void InitView()
        {
            // Each lookup uses a fixed child path, so a renamed prefab child makes Find return
            // null and the next call throws.
            var bg = transform.Find("EmailLoginRegisteContent/Content");
            EmailInputField = bg.Find("EmailInputField").GetComponent<TMP_InputField>();
            NewEmailInputField = bg.Find("NewEmailInputField").GetComponent<TMP_InputField>();
            VerificationCodeInputField = bg.Find("VerificationCodeContent/VerificationCodeInputField")
                .GetComponent<TMP_InputField>();
            SendVerificationCodeBtn = bg.Find("VerificationCodeContent/SendVerificationCodeBtn").GetComponent<Button>();
            PasswordInputField = bg.Find("PasswordInputField").GetComponent<TMP_InputField>();
            ExitBtn = transform.Find("Title/ExitBtn").GetComponent<Button>();
            ChangeEmailBtn = bg.Find("ChangeEmailBtn").GetComponent<Button>();
            PasswordDiffGa = NewEmailInputField.transform.Find("DiffImage").gameObject;
            NormalSprite = SendVerificationCodeBtn.image.sprite;
            HideSprite = SendVerificationCodeBtn.transform.Find("DisableImage").GetComponent<Image>().sprite;
            // The event is static, so OnDestroy must remove this handler again.
            CommonUiUtil.WaitSmsTextAction += ShowVerificationCodeIntervalText;
            // The freeze key is also used by CommonPhoneVerifyView, so both views show the same
            // cooldown. When the tuple's first item is true and the button is usable, the
            // countdown resumes from the remaining time.
            var unfrezeTime = FrequentCheckUtil.GetUnFreezeTime("SendSmsCodeTag");
            if (unfrezeTime.Item1 && SendVerificationCodeBtn.interactable)
            {
                // Example: if the unfreeze time is 45 s after now, TotalSeconds is 45 and the
                // countdown starts at 45. A time already past gives a negative delta, and no
                // countdown starts.
                var delta = unfrezeTime.Item2 - DateTime.Now;
                if (delta.TotalSeconds > 0) ShowVerificationCodeIntervalText((float)delta.TotalSeconds);
            }

            PasswordDiffGa.gameObject.SetActive(false);
            ExitBtn.onClick.AddListener(ClickExitBtn);
            SendVerificationCodeBtn.onClick.AddListener(ClickSendVerificationCodeBtn);
            ChangeEmailBtn.onClick.AddListener(ClickChangeEmailBtn);

            transform.Find("Title/Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/change_email");
            GetPlaceholderText(EmailInputField).AddLocalize("cloudsave/currect_email");
            GetPlaceholderText(NewEmailInputField).AddLocalize("cloudsave/new_email");
            ChangeEmailBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/change_email");

            GetPlaceholderText(VerificationCodeInputField).AddLocalize("cloudsave/enter_verification_code");
            GetPlaceholderText(PasswordInputField).AddLocalize("cloudsave/password");
            GetPlaceholderText(VerificationCodeInputField).AddLocalize("cloudsave/enter_verification_code");
            SendVerificationCodeBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/send_sms");
            base.InitView();
        }

        void ShowVerificationCodeIntervalText(float seconds)
        {
            // No text component is passed, so the helper gets only the button and its two sprites.
            CloudSaveUiUtil.ShowIntervalBtnText(seconds, SendVerificationCodeBtn, null, NormalSprite, HideSprite);
        }

        async void ClickSendVerificationCodeBtn()
        {
            // An exact, case-sensitive match of the untrimmed text shows a 4-second message and
            // sends nothing; a missing user gives null here.
            if (AccountStateManager.Instance.State.User?.Email == NewEmailInputField.text)
            {
                var msg =
                    Core.Libs.Singleton<Localize.Localization>.Instance.GetNetLocalization("cloudsave/email_already_in_use",
                        "请修改不同的邮箱");
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, msg, 4f);
                return;
            }
            // As an async void handler, any exception from the send is not returned to a caller.
            await AccountSdkController.SendEmailCode(NewEmailInputField.text);
        }

        
        public override void ShowView(params object[] objects)
        {
            // Marks each field's text graphic for rebuild before showing; the ?. skips a field
            // with no text component.
            EmailInputField.textComponent?.SetAllDirty();
            NewEmailInputField.textComponent?.SetAllDirty();
            PasswordInputField.textComponent?.SetAllDirty();
            VerificationCodeInputField.textComponent?.SetAllDirty();
            if (string.IsNullOrEmpty(AccountStateManager.Instance.State.User.Email))
            {
                EmailInputField.gameObject.SetActive(false);
            }
            else
            {
                EmailInputField.gameObject.SetActive(true);
                EmailInputField.text = AccountStateManager.Instance.State.User.Email;
            }

            base.ShowView(objects);
        }

        void ClickExitBtn()
        {
            HideView();
            // After closing, control returns to the data screen through the facade.
            AccountSdkUIFacade.GetAccountSdkUIFacade().ClickDataBtn();
        }

        public override void HideView(params object[] objects)
        {
            // The current-email field is not cleared here, because ShowView rewrites or hides it
            // each time.
            base.HideView(objects);
            NewEmailInputField.text = string.Empty;
            PasswordInputField.text = string.Empty;
            VerificationCodeInputField.text = string.Empty;
        }

        async void ClickChangeEmailBtn()
        {
            // Only the tuple's first item is checked; on failure the view stays open with the
            // entered values kept for a retry.
            var isSuccess = await AccountSdkController.EmailChangeAccount(
                NewEmailInputField.text, PasswordInputField.text, VerificationCodeInputField.text);
            if (isSuccess.Item1)
            {
                HideView();
            }
            UnityEngine.Debug.Log($"ClickChangeEmailBtn {isSuccess}");
        }

        void OnDestroy()
        {
            CommonUiUtil.WaitSmsTextAction -= ShowVerificationCodeIntervalText;
        }

        /// <summary>
        /// The placeholder is typed as a Graphic, so a direct cast is tried first and a component
        /// lookup second. If both fail, a MissingComponentException naming the field is thrown
        /// instead of returning null.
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
