/*
 * A login form for accounts identified by a phone number or an email address, plus a password.
 * InitView must run first: it finds every control by child path, wires the used-account dropdowns,
 * buttons and localization, and sets the layout for one or two login modes. ShowView then picks
 * which mode tabs to show from the accepted login types, prefills from remembered accounts, resets
 * the privacy toggle and may start an automatic login from cached credentials. The shared
 * IsPhoneSelect flag decides which input NormalizeAccount, the register link and the
 * change-password link use. ClickLoginBtn requires privacy consent, trims the inputs, awaits the
 * login and hides the view on success.
 */
using System.Collections;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CoreKit.Config;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class AccountLoginView : BaseUIView
    {
        /// <summary>
        /// Each public control field below is reassigned in InitView from a fixed child path, so
        /// any value set in the Inspector is replaced.
        /// </summary>
        public TMP_InputField PhoneAccountInputField;
        public TMP_InputField EmailInputField;
        public TMP_InputField PasswordInputField;
        public Button LoginBtn;
        public Button GotoRegisteViewBtn;
        public Button GotoChangePasswordViewBtn;
        public Button ExitBtn;


        public Button PasswordSeeBtn;
        public Button PasswordNotSeeBtn;

        private Transform LoginWayContent;
        private Button SelectPhone;
        private Button SelectEmail;
        /// <summary>
        /// The dropdown callbacks registered in InitView read this field when they fire, not when
        /// they are registered, so they see the selector assigned later in InitView.
        /// </summary>
        private PhoneCodeSelectorComponent phoneCodeSelector;

        /// <summary>
        /// These dropdowns hold previously used accounts, filtered by their FilterRules, and write
        /// the chosen entry into their TargetInputField through the callbacks below.
        /// </summary>
        private AccountDropdown phoneAccountDropdown;
        private AccountDropdown emailAccountDropdown;

        public Toggle PrivacyPolicyToggle;
        public Button ShowPrivacyPolicyButton;

        public Transform content;

        private Transform AccountContent;
        private Transform EmailContent;
        private Transform PasswordContent;
        
        /// <summary>
        /// Starts true and is flipped only by OnSelectPhone and OnSelectEmail. It picks the account
        /// format in NormalizeAccount, which register view opens, and the account type for change
        /// password when both modes are accepted.
        /// </summary>
        bool IsPhoneSelect = true;
        
        /// <summary>
        /// Every Find path must exist in the prefab. Transform.Find returns null for a missing
        /// child, and the chained GetComponent call then throws, which stops InitView before
        /// base.InitView runs.
        /// </summary>
        public override void InitView()
        {
            content = transform.Find("AccountLoginContent");
            AccountContent = content.Find("AccountContent");
            EmailContent = content.Find("EmailContent");
            LoginWayContent = content.Find("LoginWayContent");
            SelectPhone = LoginWayContent.Find("SelectPhone").GetComponent<Button>();
            SelectPhone.onClick.AddListener(OnSelectPhone);
            SelectEmail = LoginWayContent.Find("SelectEmail").GetComponent<Button>();
            SelectEmail.onClick.AddListener(OnSelectEmail);
            PhoneAccountInputField = AccountContent.Find("AccountInputField").GetComponent<TMP_InputField>();
            EmailInputField = EmailContent.Find("AccountInputField").GetComponent<TMP_InputField>();
            phoneAccountDropdown = AccountContent.Find("AccountDropdown").GetOrAddComponent<AccountDropdown>();
            // If the chosen entry passes IsValidNationalPhoneNumber, it is split into code and
            // number. The selector is switched to that code when one is present, and the field
            // keeps only the number part. Other entries stay in the field as given.
            phoneAccountDropdown.OnSelectOption += (accountStr) => {
                PhoneAccountInputField.text = accountStr;
                if (RegexUtil.IsChinaPhoneNumber(accountStr))
                {
                    PhoneAccountInputField.text = accountStr;
                }
                if (RegexUtil.IsValidNationalPhoneNumber(accountStr))
                {
                    var (phoneCode, phoneNumber) = RegexUtil.GetPhoneNumberAndPhoneCode(accountStr);
                    if (!string.IsNullOrEmpty(phoneCode))
                    {
                        phoneCodeSelector.SelectCountryByPhoneCode(phoneCode);
                    }
                    PhoneAccountInputField.text = phoneNumber;
                }
            };
            // Applies the same split as a selection, so a changed value and a picked option leave
            // the phone field and the country selector in the same state.
            phoneAccountDropdown.OnValueChange += (accountStr) => {
                PhoneAccountInputField.text = accountStr;
                if (RegexUtil.IsChinaPhoneNumber(accountStr))
                {
                    PhoneAccountInputField.text = accountStr;
                }
                if (RegexUtil.IsValidNationalPhoneNumber(accountStr))
                {
                    var (phoneCode, phoneNumber) = RegexUtil.GetPhoneNumberAndPhoneCode(accountStr);
                    if (!string.IsNullOrEmpty(phoneCode))
                    {
                        phoneCodeSelector.SelectCountryByPhoneCode(phoneCode);
                    }
                    PhoneAccountInputField.text = phoneNumber;
                }
            };
            phoneAccountDropdown.TargetInputField = PhoneAccountInputField;
            // An entry stays in the phone list if any one of the three RegexUtil checks accepts
            // it.
            phoneAccountDropdown.FilterRules = (accountStr) => {
                return RegexUtil.IsNationalPhoneNumber(accountStr) || RegexUtil.IsChinaPhoneNumber(accountStr) || RegexUtil.IsValidNationalPhoneNumber(accountStr);
            };

            emailAccountDropdown = EmailContent.Find("AccountDropdown").GetOrAddComponent<AccountDropdown>();
            // Only entries accepted by IsEmail are copied. Anything else leaves the email field
            // unchanged.
            emailAccountDropdown.OnSelectOption += (accountStr) => {
                if (RegexUtil.IsEmail(accountStr))
                {
                    EmailInputField.text = accountStr;
                }

            };
            emailAccountDropdown.OnValueChange += (accountStr) => {
                if (RegexUtil.IsEmail(accountStr))
                {
                    EmailInputField.text = accountStr;
                }
            };
            emailAccountDropdown.TargetInputField = EmailInputField;
            emailAccountDropdown.FilterRules = (accountStr) => {
                return RegexUtil.IsEmail(accountStr);
            };

            PasswordContent = content.Find("PasswordContent");
            PasswordInputField = PasswordContent.Find("PasswordInputField").GetComponent<TMP_InputField>();
            LoginBtn = content.Find("LoginBtn").GetComponent<Button>();
            // SundryContent sits outside content, so the compact-layout resize and shifts in
            // HandleOnlyOneLoginType leave these links in place.
            var pSundryContent = transform.Find("SundryContent");
            GotoRegisteViewBtn = pSundryContent.Find("GotoPhoneRegisteViewBtn").GetComponent<Button>();
            GotoChangePasswordViewBtn = pSundryContent.Find("GotoChangePasswordViewBtn").GetComponent<Button>();

            ExitBtn = transform.Find("Title/ExitBtn").GetComponent<Button>();

            // The selector is given its default setup here, before any dropdown callback can ask
            // it to select a country by code.
            phoneCodeSelector = AccountContent.Find("PhoneCodeSelector").GetOrAddComponent<PhoneCodeSelectorComponent>();
            phoneCodeSelector.UseDefaultInitliaze();

            // When the state says the view is not closable, the exit button is hidden. The
            // remaining ways off this screen are logging in or the register and change-password
            // links.
            if (!AccountStateManager.Instance.State.View.Closable)
            {
                ExitBtn.gameObject.SetActive(false);
            }
            PasswordSeeBtn = PasswordContent.transform.Find("PasswordSeeBtn").GetComponent<Button>();
            PasswordNotSeeBtn = PasswordContent.transform.Find("PasswordNotSeeBtn").GetComponent<Button>();

            PrivacyPolicyToggle = content.Find("PrivacyTog").GetComponent<Toggle>();
            ShowPrivacyPolicyButton = PrivacyPolicyToggle.transform.Find("Button").GetComponent<Button>();
            ShowPrivacyPolicyButton.onClick.AddListener(() =>
            {
                AccountStateManager.Instance.Events.ShowPrivacyPolicy();
            });
            // Turning consent on hides the red highlight. Turning it off does not bring the
            // highlight back; only TwinkleRedStroke's last step sets it again.
            PrivacyPolicyToggle.onValueChanged.AddListener((on) =>
            {
                if (on)
                {
                    content.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(false);
                }
            });


            LoginBtn.onClick.AddListener(ClickLoginBtn);
            GotoRegisteViewBtn.onClick.AddListener(ClickGotoRegisteViewBtn);
            GotoChangePasswordViewBtn.onClick.AddListener(ClickGotoChangePasswordViewBtn);
            ExitBtn.onClick.AddListener(ClickExitBtn);
            PasswordSeeBtn.onClick.AddListener(ClickPasswordSeeBtn);
            PasswordNotSeeBtn.onClick.AddListener(ClickPasswordNotSeeBtn);

            // Texts are bound to localization keys rather than set directly.
            SelectPhone.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/cell_number");
            SelectEmail.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/email");
            transform.Find("Title/Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/account_login");
            PhoneAccountInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/cell_number");
            EmailInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/email");
            PasswordInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/enter_password");
            LoginBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/login");
            GotoRegisteViewBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/registe");
            GotoChangePasswordViewBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/forget_password");
            phoneCodeSelector.transform.Find("SecondLevelView/Header/SearchBar/InputField/Placeholder").GetComponent<TMP_Text>().AddLocalize("common/enter_text");

            // The tabbed layout is used only when both Phone and UsernamePassword logins are
            // accepted. One accepted type, or none, gets the compact layout.
            if (AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Phone) && AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.UsernamePassword))
            {
                HandleMoreThanOneLoginType();
            }
            else
            {
                HandleOnlyOneLoginType();
            }

            // The base initialization runs last, after every field it may rely on has been
            // assigned.
            base.InitView();
        }

        /// <summary>
        /// Hides the mode tabs, resizes content to 600 by 324 and sets its x to 0 while keeping y.
        /// It then moves the account, email and password rows 16 units right and the login button
        /// 20. These shifts add to the current positions, so they must be applied once; only
        /// InitView calls this method.
        /// </summary>
        private void HandleOnlyOneLoginType()
        {
            LoginWayContent.gameObject.SetActive(false);
            var rectTr = content.GetComponent<RectTransform>();
            rectTr.sizeDelta = new Vector2(600, 324);
            rectTr.anchoredPosition = new Vector2(0, rectTr.anchoredPosition.y);
            AccountContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(AccountContent.GetComponent<RectTransform>().anchoredPosition.x+16f, AccountContent.GetComponent<RectTransform>().anchoredPosition.y);
            EmailContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(EmailContent.GetComponent<RectTransform>().anchoredPosition.x + 16f, EmailContent.GetComponent<RectTransform>().anchoredPosition.y);
            PasswordContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(PasswordContent.GetComponent<RectTransform>().anchoredPosition.x + 16f, PasswordContent.GetComponent<RectTransform>().anchoredPosition.y);
            LoginBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(LoginBtn.GetComponent<RectTransform>().anchoredPosition.x + 20f, LoginBtn.GetComponent<RectTransform>().anchoredPosition.y);
        }

        private void HandleMoreThanOneLoginType()
        {
            LoginWayContent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Marks the email tab selected and makes it non-interactable, so it can't be re-clicked
        /// until the phone tab is chosen. The password is cleared so it doesn't carry over between
        /// modes. The register link is shown only if UsernamePassword registration is accepted.
        /// </summary>
        private void OnSelectEmail()
        {
            IsPhoneSelect = false;
            SelectPhone.transform.Find("SelectImage").gameObject.SetActive(false);
            SelectPhone.transform.Find("UnSelectImage").gameObject.SetActive(true);
            SelectEmail.transform.Find("SelectImage").gameObject.SetActive(true);
            SelectEmail.transform.Find("UnSelectImage").gameObject.SetActive(false);

            SelectEmail.interactable = false;
            SelectPhone.interactable = true;
            EmailContent.gameObject.SetActive(true);
            AccountContent.gameObject.SetActive(false);
            PasswordInputField.text = string.Empty;

            emailAccountDropdown.gameObject.SetActive(true);
            emailAccountDropdown.RefreshOptions();

            GotoRegisteViewBtn.gameObject.SetActive(AccountStateManager.Instance.AcceptRegisterType(UniversalSdkType.UsernamePassword));
        }

        /// <summary>
        /// The phone counterpart of OnSelectEmail. It also clears the password and refreshes the
        /// phone dropdown, and shows the register link only if Phone registration is accepted.
        /// </summary>
        private void OnSelectPhone()
        {
            IsPhoneSelect = true;
            SelectPhone.transform.Find("SelectImage").gameObject.SetActive(true);
            SelectPhone.transform.Find("UnSelectImage").gameObject.SetActive(false);
            SelectEmail.transform.Find("SelectImage").gameObject.SetActive(false);
            SelectEmail.transform.Find("UnSelectImage").gameObject.SetActive(true);

            SelectPhone.interactable = false;
            SelectEmail.interactable = true;
            AccountContent.gameObject.SetActive(true);
            EmailContent.gameObject.SetActive(false);
            PasswordInputField.text = string.Empty;

            phoneAccountDropdown.gameObject.SetActive(true);
            phoneAccountDropdown.RefreshOptions();

            GotoRegisteViewBtn.gameObject.SetActive(AccountStateManager.Instance.AcceptRegisterType(UniversalSdkType.Phone));
        }

        /// <summary>
        /// Calls the phone dropdown's OnDestroy only when that dropdown is not active and enabled.
        /// The email dropdown is not forwarded here.
        /// </summary>
        public void OnDestroy()
        {
            if(!phoneAccountDropdown.isActiveAndEnabled)
                phoneAccountDropdown.OnDestroy();
            
        }

        public override void ShowView(params object[] objects)
        {
            base.ShowView(objects);
            // Forces the input text graphics to rebuild when the view is shown again.
            PhoneAccountInputField.textComponent?.SetAllDirty();
            PasswordInputField.textComponent?.SetAllDirty();
   
            // 特殊处理: CoreKit SDK 开启了手机号登录, 则显示, 且强制设置为手机号登录
            SelectPhone.gameObject.SetActive(false);
            // Both tabs start hidden, and each is re-enabled only if its login type is accepted.
            // When both are accepted, only OnSelectPhone runs, so phone is the default mode. With
            // neither accepted, no mode switch happens and the previous mode stays.
            SelectEmail.gameObject.SetActive(false);
          
            if (AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Phone))
            {
                SelectPhone.gameObject.SetActive(true);
                OnSelectPhone();
                // The country tips follow the game's language each time the view is shown.
                phoneCodeSelector.SetTipsLanguage(AccountStateManager.Instance.Core.Context.GameLang);
            }
            if (AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.UsernamePassword))
            {
                SelectEmail.gameObject.SetActive(true);
            }
            if (!AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Phone) && AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.UsernamePassword))
            {
                OnSelectEmail();
            }

            // 设置 GotoChangePasswordViewBtn 按钮显示时机
            var distro = AccountStateManager.Instance.Config?.Distro;
            // Shown only when a distro exists and its password profile is Editable. A null
            // Profiles gives null, which doesn't equal Editable, so the button is hidden.
            GotoChangePasswordViewBtn.gameObject.SetActive(distro == null ? false : distro.Profiles?.Password.Editable == EditableKind.Editable);
            Debug.Log($"set GotoChangePasswordViewBtn status: {(distro == null ? false : distro.Profiles?.Password.Editable == EditableKind.Editable)}");

            // The consent toggle appears for every privacy policy kind except None. ClickLoginBtn
            // applies the same test, so a hidden toggle never blocks login.
            PrivacyPolicyToggle.gameObject.SetActive(AccountStateManager.Instance.Config.Distro.ShowPrivacyPolicy != PrivacyPolicyKind.None);

            // In OAuth-only mode before any login, the form is hidden at once. The rest of
            // ShowView still runs after this, including the prefill and the automatic login check.
            if (AccountStateManager.Instance.OnlyLoginByOAuth() && !AccountStateManager.Instance.HasLoggedIn)
            {
                // 标识设置为 OAuth only 登录的，默认界面展示没有意义，直接隐藏。
                base.HideView();
            }

            // 优先展示使用过的
            if (string.IsNullOrEmpty(PhoneAccountInputField.text))
            {
                // Prefills only empty fields, so text already typed survives a re-show.
                phoneAccountDropdown.InvokeFirstValue();
            }
            if (string.IsNullOrEmpty(EmailInputField.text))
            {
                emailAccountDropdown.InvokeFirstValue();
            }
            // Consent must be given again on every show. Clearing bShake lets a new shake start
            // even if an earlier shake ended before it reset the flag.
            PrivacyPolicyToggle.isOn = false;
            bShake = false;

            // 账户登陆界面重新展示的时候自动尝试登录
            if (!AccountStateManager.Instance.HasLoggedIn && !string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount) && !string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword))
            {
                // Starts a login from the cached account and password only when both are non-empty
                // and no one is logged in. This path does not go through the consent check in
                // ClickLoginBtn.
                AccountSdkController.DefaultLogin();
            }
        }

        /// <summary>
        /// Used accounts are added only to the phone dropdown.
        /// </summary>
        public void AddUsedAccounts(string account)
        {
            phoneAccountDropdown.AddAccounts(account);
        }

        /// <summary>
        /// Clears the password, puts the field back to masked and closes the country list, so the
        /// next show starts from a clean password state.
        /// </summary>
        public override void HideView(params object[] objects)
        {
            base.HideView(objects);
            this.PasswordInputField.text = string.Empty;
            ClickPasswordSeeBtn();
            phoneCodeSelector.CloseSecondLevelView();

        }

        /// <summary>
        /// Routes the account by format: IsNationalPhoneNumber fills the phone field and IsEmail
        /// fills the email field. A value matching neither changes nothing, and the current mode is
        /// never switched.
        /// </summary>
        public void SetAccount(string account)
        {
            if (RegexUtil.IsNationalPhoneNumber(account))
            {
                PhoneAccountInputField.text = account;
            }
            if (RegexUtil.IsEmail(account))
            {
                EmailInputField.text = account;
            }
        }

        bool bShake = false;
        /// <summary>
        /// The bShake guard stops overlapping runs. Six random offsets of up to 5 units, 0.03 s
        /// apart, shake content for about 0.18 s before it returns to its saved position. Three
        /// off-on blinks of 0.2 s each then add about 1.2 s. At the end the highlight is left
        /// visible only if consent is still off.
        /// </summary>
        IEnumerator TwinkleRedStroke()
        {
            if (!bShake)
            {
                bShake = true;
                var orgpos = content.GetComponent<RectTransform>().anchoredPosition;
                for (int i = 0; i < 6; i++)
                {
                    float x = UnityEngine.Random.Range(-5f, 5f);
                    float y = UnityEngine.Random.Range(-5f, 5f);
                    content.GetComponent<RectTransform>().anchoredPosition = new Vector2(orgpos.x + x, orgpos.y + y);
                    yield return new WaitForSeconds(0.03f); 
                }
                content.GetComponent<RectTransform>().anchoredPosition =  orgpos;
                for (int i = 0; i < 3; i++)
                {
                    content.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(false);
                    yield return new WaitForSeconds(0.2f);
                    content.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(true);
                    yield return new WaitForSeconds(0.2f);
                }
                content.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(!PrivacyPolicyToggle.isOn);
                bShake = false;
            }
        }

        /// <summary>
        /// Phone mode builds "+", the selected code, a space, then the field text. For example, if
        /// the selector returns 44 and the field holds 7700900123, the result is "+44 7700900123".
        /// Email mode returns the email field as is.
        /// </summary>
        private string NormalizeAccount()
        {
        
            if (IsPhoneSelect)
            {
                return "+"+phoneCodeSelector.GetSelectedPhoneCode()+" "+PhoneAccountInputField.text;
            }
            else
            {
                return EmailInputField.text;
            }
        }

        /// <summary>
        /// Without consent where a policy applies, the view shakes and no login is sent. Trimmed
        /// values are written back into the fields, so the user sees them. The password is trimmed
        /// too, so its leading and trailing spaces are never sent. On failure the view stays open
        /// and the error is only logged here.
        /// </summary>
        private async void ClickLoginBtn()
        {
            // 此处进行隐私协议特殊处理
            if (AccountStateManager.Instance.Config.Distro.ShowPrivacyPolicy != PrivacyPolicyKind.None && !PrivacyPolicyToggle.isOn)
            {
                StartCoroutine(TwinkleRedStroke());
                return;
            }

            // 去除账户前后空格
            if (!string.IsNullOrEmpty(PhoneAccountInputField.text))
            {
                PhoneAccountInputField.text = PhoneAccountInputField.text.Trim();
            }
            if (!string.IsNullOrEmpty(EmailInputField.text))
            {
                EmailInputField.text = EmailInputField.text.Trim();
            }
            if (!string.IsNullOrEmpty(PasswordInputField.text))
            {
                PasswordInputField.text = PasswordInputField.text.Trim();
            }

            var (success, err) = await AccountSdkController.EmailOrPhoneLogin(NormalizeAccount(), PasswordInputField.text);
            if (success)
            {
                HideView();
            }

            Debug.Log($"Login result is {(success, err)}");

        }

        private void ClickGotoRegisteViewBtn()
        {
            // Looks up the grant whose Type is "Password", whatever the current mode. If
            // registration is disabled, the grant's warning shows for 2 seconds, or a built-in
            // fallback message when the warning is empty, and navigation stops.
            var passwordAuth = (PasswordAuthGrantType)AccountStateManager.Instance.Config.Distro.GrantTypes.Find(grantType => grantType.Type == "Password");
            if (passwordAuth.AllowRegister.Disabled)
            {
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, string.IsNullOrEmpty(passwordAuth.AllowRegister.DisabledWarning) ? "注册功能暂时关闭" : passwordAuth.AllowRegister.DisabledWarning, 2.0f);
                return;
            }
            // The login view is hidden before the register view for the current mode is requested.
            HideView();
            if (IsPhoneSelect)
            {
                EventSystem.Broadcast(NewUIEventEnum.OpenPhoneRegisteView, false);
            }
            else
            {
                EventSystem.Broadcast(NewUIEventEnum.OpenEmailRegisteView, false);
            }
        }

        /// <summary>
        /// When both types are accepted, IsPhoneSelect decides which input becomes the account. The
        /// phone branches pass the raw field text and the selected code separately, not the
        /// normalized form. If neither type is accepted, nothing happens and the view stays open.
        /// </summary>
        private void ClickGotoChangePasswordViewBtn()
        {
            // 需区分当前账号类型
            if (AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.UsernamePassword) && AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Phone))
            {
                if (IsPhoneSelect)
                {
                    var changePasswordOptions = new AccountChangePasswordOptions();
                    changePasswordOptions.Account = PhoneAccountInputField.text;
                    changePasswordOptions.AccountType = UniversalSdkType.Phone;
                    changePasswordOptions.PhoneCode = phoneCodeSelector.GetSelectedPhoneCode();
                    HideView();
                    EventSystem.Broadcast(NewUIEventEnum.OpenChangeAccountPasswordView, changePasswordOptions, false);
                }
                else
                {
                    var changePasswordOptions = new AccountChangePasswordOptions();
                    changePasswordOptions.Account = EmailInputField.text;
                    changePasswordOptions.AccountType = UniversalSdkType.UsernamePassword;
                    HideView();
                    EventSystem.Broadcast(NewUIEventEnum.OpenChangeAccountPasswordView, changePasswordOptions, false);
                }
            }
            else if (AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.UsernamePassword))
            {
                var changePasswordOptions = new AccountChangePasswordOptions();
                changePasswordOptions.Account = EmailInputField.text;
                changePasswordOptions.AccountType = UniversalSdkType.UsernamePassword;
                HideView();
                EventSystem.Broadcast(NewUIEventEnum.OpenChangeAccountPasswordView, changePasswordOptions, false);
            }
            else if(AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Phone))
            {
                var changePasswordOptions = new AccountChangePasswordOptions();
                changePasswordOptions.Account = PhoneAccountInputField.text;
                changePasswordOptions.AccountType = UniversalSdkType.Phone;
                changePasswordOptions.PhoneCode = phoneCodeSelector.GetSelectedPhoneCode();
                HideView();
                EventSystem.Broadcast(NewUIEventEnum.OpenChangeAccountPasswordView, changePasswordOptions, false);
            }
        }

        private void ClickExitBtn()
        {
            // Only broadcasts the close event; this view does not hide itself here.
            EventSystem.Broadcast(NewUIEventEnum.CloseLoginView, false);
        }

        /// <summary>
        /// Masks the password and shows the other eye button, so exactly one of the pair is visible
        /// at a time. HideView calls this to reset to masked.
        /// </summary>
        private void ClickPasswordSeeBtn()
        {
            UiUtil.SetInputFieldInvisible(PasswordInputField);
            PasswordSeeBtn.gameObject.SetActive(false);
            PasswordNotSeeBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reveals the password and swaps the button pair back.
        /// </summary>
        private void ClickPasswordNotSeeBtn()
        {
            UiUtil.SetInputFieldVisible(PasswordInputField);
            PasswordSeeBtn.gameObject.SetActive(true);
            PasswordNotSeeBtn.gameObject.SetActive(false);
        }
    }
}
