/*
 * Runs a password-reset panel. InitView finds every child widget by hierarchy path, wires the
 * button listeners and subscribes to two shared events, and OnDestroy removes those subscriptions.
 * ShowView relies on the references InitView stored: it sets up the account field for a phone or
 * email account from an AccountChangePasswordOptions argument, and it locks that field when the
 * player is logged in. Sending a code and confirming the reset both pass the account through
 * NormalizeAccount before calling AccountSdkController. After a successful reset or an exit,
 * HideView clears the inputs, and login status decides whether the login view or the facade's data
 * view comes next.
 */
using System;
using BraroNia.Services.Accounts.MEC;
using BraroNia.Services.Accounts.Sdk.UI;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.UserAuthService;
using CoreKit.Config;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class AccountChangePasswordView : BaseUIView
    {
        /// <summary>
        /// InitView reassigns these public references, and the two sprites below, by transform
        /// lookups. The prefab's hierarchy paths, not inspector assignments, decide what they point
        /// to.
        /// </summary>
        public Image T3Logo;
        public Button ExitBtn;
        public Button SendSmsBtn;
        public Button ConfirmChangePasswordBtn;
        public GameObject SendSmsContentGa;
        public TMP_InputField AccountInputField;
        public TMP_InputField SendSmsInputField;
        public TMP_InputField PasswordInputField;
        public TMP_InputField ConfirmPasswordInputField;
        public Button PasswordSeeBtn;
        public Button PasswordNotSeeBtn;
        public GameObject PasswordDiffGa;
        public GameObject ConfirmPasswordDiffGa;
        private LoginType AccountType;
        /// <summary>
        /// These two hint objects are children of the account field. ShowView hides both, then
        /// shows the one that matches the account type in the options.
        /// </summary>
        private Transform OnlyPhone;
        private Transform OnlyEmail;
        /// <summary>
        /// InitView fetches or adds this component. NormalizeAccount puts its selected phone code
        /// in front of national numbers.
        /// </summary>
        private PhoneCodeSelectorComponent phoneCodeSelector;
        /// <summary>
        /// Holds ShowView's first argument. It stays null when that argument is not an
        /// AccountChangePasswordOptions, and then the account field keeps its previous layout and
        /// content type.
        /// </summary>
        private AccountChangePasswordOptions options;
        public Sprite NormalSprite;
        public Sprite HideSprite;

        public override void InitView()
        {
            ExitBtn = transform.Find("Title/ExitBtn").GetComponent<Button>();
            T3Logo = transform.Find("Title/vn_cp_icon").GetComponent<Image>();
            // The logo starts hidden. It is shown only when the config flag is exactly true, so a
            // null anywhere in the chain keeps it hidden.
            T3Logo.gameObject.SetActive(false);
            if (AccountStateManager.Instance.Config?.Distro.Profiles?.VNLogo?.Required == true)
            {
                T3Logo.gameObject.SetActive(true);
            }

            var content = transform.Find("Content");
            ConfirmChangePasswordBtn = content.Find("ConfirmChangePasswordBtn").GetComponent<Button>();
            AccountInputField = content.Find("AccountInputField").GetComponent<TMP_InputField>();
            SendSmsContentGa = content.Find("SendSmsContent").gameObject;
            SendSmsInputField = SendSmsContentGa.transform.Find("SmsInputField").GetComponent<TMP_InputField>();
            SendSmsBtn = SendSmsContentGa.transform.Find("SendSmsBtn").GetComponent<Button>();
            var passwordContent = content.Find("PasswordContent");
            PasswordInputField = passwordContent.Find("PasswordInputField").GetComponent<TMP_InputField>();
            ConfirmPasswordInputField = content.Find("ConfirmPasswordInputField").GetComponent<TMP_InputField>();
            PasswordDiffGa = PasswordInputField.transform.Find("DiffImage").gameObject;
            ConfirmPasswordDiffGa = ConfirmPasswordInputField.transform.Find("DiffImage").gameObject;
            PasswordSeeBtn = passwordContent.transform.Find("See").GetComponent<Button>();
            PasswordNotSeeBtn = passwordContent.transform.Find("NotSee").GetComponent<Button>();
            // The button's own sprite and its DisableImage child's sprite are the two images that
            // ShowIntervalBtnText swaps between during a countdown.
            NormalSprite = SendSmsBtn.image.sprite;
            HideSprite = SendSmsBtn.transform.Find("DisableImage").GetComponent<Image>().sprite;
            ExitBtn.onClick.AddListener(ClickExitBtn);
            ConfirmChangePasswordBtn.onClick.AddListener(ClickConfirmChangePasswordBtn);
            SendSmsBtn.onClick.AddListener(ClickSendSmsBtn);
            PasswordSeeBtn.onClick.AddListener(ClickPasswordSeeBtn);
            PasswordNotSeeBtn.onClick.AddListener(ClickPasswordNotSeeBtn);
            // The SMS row starts visible. ShowView hides it for email accounts.
            SendSmsContentGa.SetActive(true);
            // These handlers live on shared events that outlive this view. OnDestroy must remove
            // them so a destroyed view gets no more callbacks.
            CommonUiUtil.WaitSmsTextAction += ShowSmsIntervalText;
            CloudSaveUiUtil.PasswordDiffAction += PasswordDiffAction;
            PasswordDiffGa.gameObject.SetActive(false);
            ConfirmPasswordDiffGa.gameObject.SetActive(false);
            // Resumes a cooldown recorded under the "SendSmsCodeTag" key. If the first tuple item
            // is true, the button is interactable and the unfreeze time is 45 s ahead, the
            // countdown starts at 45. A time already past shows nothing.
            var time = FrequentCheckUtil.GetUnFreezeTime("SendSmsCodeTag");
            if (time.Item1 && SendSmsBtn.interactable)
            {
                var delta = time.Item2 - DateTime.Now;
                if (delta.TotalSeconds > 0)
                {
                    ShowSmsIntervalText((float)delta.TotalSeconds);
                }
            }

            CloudSaveUiUtil.AddLocalize(transform.Find("Title/Text").GetComponent<TMP_Text>(), "cloudsave/reset_password");
            phoneCodeSelector =
                UiUtil.GetOrAddComponent<PhoneCodeSelectorComponent>(
                    AccountInputField.transform.Find("PhoneCodeSelector"));
            phoneCodeSelector.UseDefaultInitliaze();
            // The item size is set after UseDefaultInitliaze, so it is not replaced by whatever
            // defaults that call applies.
            phoneCodeSelector.itemSize = new Vector2(405f, 45f);
            OnlyPhone = AccountInputField.transform.Find("OnlyPhone");
            OnlyEmail = AccountInputField.transform.Find("OnlyEmail");
            CloudSaveUiUtil.AddLocalize(GetPlaceholderText(SendSmsInputField), "cloudsave/enter_verification_code");
            CloudSaveUiUtil.AddLocalize(SendSmsBtn.transform.Find("Text").GetComponent<TMP_Text>(), "cloudsave/send_sms");
            CloudSaveUiUtil.AddLocalize(GetPlaceholderText(PasswordInputField), "cloudsave/new_password");
            CloudSaveUiUtil.AddLocalize(GetPlaceholderText(ConfirmPasswordInputField), "cloudsave/re_enter_new_password");
            CloudSaveUiUtil.AddLocalize(ConfirmChangePasswordBtn.transform.Find("Text").GetComponent<TMP_Text>(),
                "cloudsave/reset_password");
            CloudSaveUiUtil.AddLocalize(phoneCodeSelector.transform
                .Find("SecondLevelView/Header/SearchBar/InputField/Placeholder").GetComponent<TMP_Text>(),
                "common/enter_text");
            // On every edit, the verification code field is passed to LimitInputFieldLength with a
            // limit of 6.
            SendSmsInputField.onValueChanged.AddListener(a =>
            {
                UiUtil.LimitInputFieldLength(SendSmsInputField, a, 6);
            });
            // The base InitView runs last, after every reference and listener above is in place.
            base.InitView();
        }

        public void OnDestroy()
        {
            CommonUiUtil.WaitSmsTextAction -= ShowSmsIntervalText;
            CloudSaveUiUtil.PasswordDiffAction -= PasswordDiffAction;
        }

        /// <summary>
        /// Passes the remaining seconds and both sprites, with null for the third argument, so the
        /// shared helper can update the button during the countdown.
        /// </summary>
        private void ShowSmsIntervalText(float seconds)
        {
            CloudSaveUiUtil.ShowIntervalBtnText(seconds, SendSmsBtn, null, NormalSprite, HideSprite);
        }

        /// <summary>
        /// Reacts only while the view is active. It shows both DiffImage markers and hides them 2 s
        /// later. If a second trigger comes 1.5 s after the first, the first delayed call still
        /// hides both markers at the 2 s mark.
        /// </summary>
        private void PasswordDiffAction()
        {
            if (Active)
            {
                PasswordDiffGa.gameObject.SetActive(true);
                ConfirmPasswordDiffGa.gameObject.SetActive(true);
                Timing.CallDelayed(2f, () =>
                {
                    PasswordDiffGa.gameObject.SetActive(false);
                    ConfirmPasswordDiffGa.gameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// Trims the account field in place, then tests the trimmed argument. For a national phone
        /// number it returns "+", the selected code, a space and the trimmed field text. With code
        /// 84 and field text " 912345678 " that would give "+84 912345678". Any other input comes
        /// back as the argument, untrimmed.
        /// </summary>
        private string NormalizeAccount(string account)
        {
            if (!string.IsNullOrEmpty(AccountInputField.text))
            {
                AccountInputField.text = AccountInputField.text.Trim();
            }

            if (RegexUtil.IsNationalPhoneNumber(account.Trim()))
            {
                return "+" + phoneCodeSelector.GetSelectedPhoneCode() + " " + AccountInputField.text;
            }

            return account;
        }

        /// <summary>
        /// Hiding first clears every field. An unlogged or registering player then goes to the
        /// login view with an empty account, and anyone else goes to the facade's data view.
        /// </summary>
        private void ClickExitBtn()
        {
            HideView();
            if (AccountStateManager.Instance.State.Status == LoginStatus.UnLogin ||
                AccountStateManager.Instance.State.Status == LoginStatus.Registing)
            {
                EventSystem.Broadcast(NewUIEventEnum.OpenLoginView, "");
            }
            else
            {
                AccountSdkUIFacade.GetAccountSdkUIFacade().ClickDataBtn();
            }
        }

        private async void ClickConfirmChangePasswordBtn()
        {
            // Sends the normalized account, both password entries and the verification code. The
            // call returns a success flag and a message.
            var (result, message) = await AccountSdkController.CommonChangePassword(NormalizeAccount(AccountInputField.text), PasswordInputField.text, ConfirmPasswordInputField.text, SendSmsInputField.text);
            // On failure the view stays open with everything the player entered. HideView clears
            // the account field, so the login view gets the account read before it.
            if (result)
            {
                // This is the field text after NormalizeAccount trimmed it, without the phone-code
                // prefix.
                var account = AccountInputField.text;
                HideView();
                if (AccountStateManager.Instance.State.Status == LoginStatus.UnLogin ||
                    AccountStateManager.Instance.State.Status == LoginStatus.Registing)
                {
                    EventSystem.Broadcast(NewUIEventEnum.OpenLoginView, account);
                }
                else
                {
                    AccountSdkUIFacade.GetAccountSdkUIFacade().ClickDataBtn();
                }
            }
        }

        /// <summary>
        /// The send result is awaited but not checked here, so this method changes nothing on the
        /// view.
        /// </summary>
        private async void ClickSendSmsBtn()
        {
            await AccountSdkController.SendSmsCode(NormalizeAccount(AccountInputField.text));
        }

        /// <summary>
        /// Callers must pass at least one argument, because objects[0] is read without a length
        /// check.
        /// </summary>
        public override void ShowView(params object[] objects)
        {
            base.ShowView(objects);
            // SetAllDirty marks each text graphic for rebuild so the fields redraw when the view
            // reappears.
            AccountInputField.textComponent?.SetAllDirty();
            SendSmsInputField.textComponent?.SetAllDirty();
            PasswordInputField.textComponent?.SetAllDirty();
            ConfirmPasswordInputField.textComponent?.SetAllDirty();
            options = objects[0] as AccountChangePasswordOptions;
            OnlyEmail.gameObject.SetActive(false);
            OnlyPhone.gameObject.SetActive(false);
            if (options != null)
            {
                // The account text is assigned while the content type is Standard. The phone or
                // email type is applied in the branch below.
                AccountInputField.contentType = TMP_InputField.ContentType.Standard;
                AccountInputField.text = options.Account;
                if (options.AccountType == UniversalSdkType.Phone)
                {
                    SendSmsContentGa.SetActive(true);
                    phoneCodeSelector.gameObject.SetActive(true);
                    phoneCodeSelector.SelectCountryByPhoneCode(options.PhoneCode);
                    // For phones, the viewport is shifted 53 units right and made 146 narrower
                    // than its anchors. Email uses 0 and 40 because the code selector is hidden.
                    SetInputFieldLayout(AccountInputField, new Vector2(53f, -2f), new Vector2(-146f, -10f));
                    CloudSaveUiUtil.AddLocalize(GetPlaceholderText(AccountInputField), "cloudsave/cell_number");
                    AccountInputField.contentType = TMP_InputField.ContentType.IntegerNumber;
                    OnlyPhone.gameObject.SetActive(true);
                }
                else
                {
                    SendSmsContentGa.SetActive(false);
                    phoneCodeSelector.gameObject.SetActive(false);
                    AccountInputField.contentType = TMP_InputField.ContentType.EmailAddress;
                    SetInputFieldLayout(AccountInputField, new Vector2(0f, -2f), new Vector2(-40f, -10f));
                    CloudSaveUiUtil.AddLocalize(GetPlaceholderText(AccountInputField), "cloudsave/email");
                    OnlyEmail.gameObject.SetActive(true);
                }
            }

            phoneCodeSelector.SetTipsLanguage(AccountStateManager.Instance.Core.Context.GameLang);
            // A logged-in player cannot edit the account, so the early return skips resetting
            // readOnly.
            if (AccountStateManager.Instance.State.Status == LoginStatus.LoggedIn)
            {
                AccountInputField.readOnly = true;
                return;
            }

            AccountInputField.readOnly = false;
        }

        /// <summary>
        /// Clears all four inputs and closes the selector's second-level view, so anything read
        /// from the fields must be read before this call.
        /// </summary>
        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            AccountInputField.text = string.Empty;
            SendSmsInputField.text = string.Empty;
            PasswordInputField.text = string.Empty;
            ConfirmPasswordInputField.text = string.Empty;
            phoneCodeSelector.CloseSecondLevelView();
        }

        /// <summary>
        /// The See button masks both password fields and swaps itself for NotSee, and the NotSee
        /// handler below reverses this. After either click, one of the two buttons is active.
        /// </summary>
        private void ClickPasswordSeeBtn()
        {
            UiUtil.SetInputFieldInvisible(PasswordInputField);
            UiUtil.SetInputFieldInvisible(ConfirmPasswordInputField);
            PasswordSeeBtn.gameObject.SetActive(false);
            PasswordNotSeeBtn.gameObject.SetActive(true);
        }

        private void ClickPasswordNotSeeBtn()
        {
            UiUtil.SetInputFieldVisible(PasswordInputField);
            UiUtil.SetInputFieldVisible(ConfirmPasswordInputField);
            PasswordSeeBtn.gameObject.SetActive(true);
            PasswordNotSeeBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Phone is tested before email. Anything matching neither is classed as Tourist, and only
        /// a phone shows the SMS row.
        /// </summary>
        private void AccountValueChange(string value)
        {
            if (RegexUtil.IsNationalPhoneNumber(value))
            {
                AccountType = LoginType.Phone;
                SendSmsContentGa.SetActive(true);
            }
            else if (RegexUtil.IsEmail(value))
            {
                AccountType = LoginType.Email;
                SendSmsContentGa.SetActive(false);
            }
            else
            {
                AccountType = LoginType.Tourist;
                SendSmsContentGa.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the placeholder when it is a TMP_Text, and otherwise looks for a TMP_Text on its
        /// object. Throwing instead of returning null makes a broken prefab fail at this lookup.
        /// </summary>
        private static TMP_Text GetPlaceholderText(TMP_InputField inputField)
        {
            var placeholder = inputField?.placeholder as TMP_Text ?? inputField?.placeholder?.GetComponent<TMP_Text>();
            if (placeholder == null)
            {
                throw new MissingComponentException($"{inputField?.name ?? "InputField"} placeholder text is missing.");
            }

            return placeholder;
        }

        /// <summary>
        /// Like the two helpers below, this throws MissingComponentException with the field's name
        /// instead of returning null.
        /// </summary>
        private static RectTransform GetPlaceholderRect(TMP_InputField inputField)
        {
            var rectTransform = inputField?.placeholder != null ? inputField.placeholder.rectTransform : null;
            if (rectTransform == null)
            {
                throw new MissingComponentException($"{inputField?.name ?? "InputField"} placeholder rect is missing.");
            }

            return rectTransform;
        }

        private static RectTransform GetTextRect(TMP_InputField inputField)
        {
            var rectTransform = inputField?.textComponent?.rectTransform;
            if (rectTransform == null)
            {
                throw new MissingComponentException($"{inputField?.name ?? "InputField"} text rect is missing.");
            }

            return rectTransform;
        }

        private static RectTransform GetTextViewportRect(TMP_InputField inputField)
        {
            var rectTransform = inputField?.textViewport;
            if (rectTransform == null)
            {
                throw new MissingComponentException($"{inputField?.name ?? "InputField"} text viewport is missing.");
            }

            return rectTransform;
        }

        /// <summary>
        /// Places the viewport, then zeroes the placeholder's and text's positions and size deltas
        /// relative to their anchors. Both children therefore follow the viewport.
        /// </summary>
        private static void SetInputFieldLayout(TMP_InputField inputField, Vector2 anchoredPosition, Vector2 sizeDelta)
        {
            var textViewport = GetTextViewportRect(inputField);
            textViewport.anchoredPosition = anchoredPosition;
            textViewport.sizeDelta = sizeDelta;
            var placeholderTrans = GetPlaceholderRect(inputField);
            placeholderTrans.anchoredPosition = Vector2.zero;
            placeholderTrans.sizeDelta = Vector2.zero;
            var textTran = GetTextRect(inputField);
            textTran.anchoredPosition = Vector2.zero;
            textTran.sizeDelta = Vector2.zero;
        }
    }
}
