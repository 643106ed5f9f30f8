/*
 * Runs one panel that switches between an email login form and an email registration form.
 * InitView finds every child by a fixed path, connects buttons, toggles and the account dropdown,
 * and subscribes to the shared login-result event and to two CloudSaveUiUtil actions; OnDestroy
 * removes those subscriptions. InitView must run before ShowView, HideView or any click handler,
 * because it fills every field reference. ShowView resets the panel to the login form, may start
 * an automatic login from cached credentials and unchecks both consent toggles. The login and
 * register clicks check the register-disabled flag and the consent toggle, then await
 * AccountSdkController calls.
 */
using System;
using System.Collections;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Libs;
using CoreKit.Config;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class EmailLoginRegisteView: BaseUIView
    {

        public Image T3Logo;
        public TMP_Text TitleText;
        public Button ExitBtn;

        public Transform FirstInfoView;

        public Transform LoginView;

        public Transform RegisteView;

        public Button RegisteViewBtn;
        public TMP_InputField LoginEmailInputField;

        public TMP_InputField LoginPasswordInputField;

        public Button LoginBtn;
        public Button GotoChangePasswordBtn;

        public Button RegisteBtn;
        public TMP_InputField RegisteEmailInputField;
        public TMP_InputField RegistePasswordInputField;
        public TMP_InputField RegisteConfirmPasswordInputField;

        public Button RegistePasswordSeeBtn;
        public Button RegistePasswordNotSeeBtn;

        public Button LoginPasswordSeeBtn;
        public Button LoginPasswordNotSeeBtn;

        /// <summary>
        /// Found or added in InitView. It lists only strings that pass RegexUtil.IsEmail, and a
        /// chosen entry is copied into LoginEmailInputField only when it is an email.
        /// </summary>
        private AccountDropdown accountDropdown;

        public GameObject PasswordDiffGa;
        public GameObject ConfirmPasswordDiffGa;

        public TMP_Text ExplainText;
        public LongTouch InfoBtn;

        public Toggle LoginPrivacyPolicyToggle;
        public Button LoginShowPrivacyPolicyButton;

        public Toggle RegistePrivacyPolicyToggle;
        public Button RegisteShowPrivacyPolicyButton;


        /// <summary>
        /// Set through CloudSaveUiUtil.SetRegisteViewAccountAction. ClickRegisteViewBtn uses it
        /// once: it copies the value into the registration email field and then sets it back to
        /// null.
        /// </summary>
        private string suggestRegisteAccount;

        /// <summary>
        /// Stops a second TwinkleRedStroke from running while one is in progress. ShowView also
        /// clears it, so a coroutine that Unity stopped midway does not leave it set.
        /// </summary>
        private bool bShake;

        /// <summary>
        /// Any kind other than None shows both consent toggles and requires the matching one to be
        /// on before login or register goes ahead.
        /// </summary>
        public bool ShowPrivacyPolicy
            => AccountStateManager.Instance.Config.Distro.ShowPrivacyPolicy != PrivacyPolicyKind.None;

        /// <summary>
        /// Reads the same AllowRegister.Disabled flag as passwordAuth, which ClickRegisteViewBtn
        /// checks.
        /// </summary>
        public bool DisabledRegister => AccountStateManager.Instance.Config.Distro.GrantTypes.GetPasswordAuth().AllowRegister.Disabled;

        /// <summary>
        /// Looked up from config again on every access, not cached, so a config change shows up on
        /// the next click.
        /// </summary>
        public PasswordAuthGrantType passwordAuth => AccountStateManager.Instance.Config.Distro.GrantTypes.GetPasswordAuth();

        public override void InitView()
        {
            // Each Find uses a fixed child path. If a child is renamed in the prefab, Find returns
            // null and the chained GetComponent throws, so InitView stops partway through.
            TitleText = transform.Find("Title/Text").GetComponent<TMP_Text>();
            ExitBtn = transform.Find("Title/ExitBtn").GetComponent<Button>();
            // The exit button is hidden when the shared view state marks the panel as not
            // closable.
            if(!AccountStateManager.Instance.State.View.Closable)
            {
                ExitBtn.gameObject.SetActive(false);
            }
            T3Logo = transform.Find("Title/vn_cp_icon").GetComponent<Image>();
            // The logo starts hidden and is shown only when VNLogo.Required is exactly true. A
            // null anywhere in the config chain keeps it hidden.
            T3Logo.gameObject.SetActive(false);
            if (AccountStateManager.Instance.Config?.Distro.Profiles?.VNLogo?.Required == true)
            {
                T3Logo.gameObject.SetActive(true);
            }
            var contentTransform = transform.Find("EmailLoginRegisteContent");
            FirstInfoView = contentTransform.Find("FirstInfoView");
            LoginView = contentTransform.Find("LoginView");
            RegisteView = contentTransform.Find("RegisteView");
            RegisteViewBtn = LoginView.Find("RegisteViewBtn").GetComponent<Button>();

            // GetOrAddComponent makes sure a dropdown exists even when the prefab has none.
            // Linking it to the login email field lets it fill that field.
            accountDropdown = LoginView.Find("AccountDropdown").GetOrAddComponent<AccountDropdown>();
            LoginEmailInputField = LoginView.Find("LoginEmailInputField").GetComponent<TMP_InputField>();
            accountDropdown.TargetInputField = LoginEmailInputField;
            LoginPasswordInputField = LoginView.Find("LoginPasswordInputField").GetComponent<TMP_InputField>();
            GotoChangePasswordBtn = LoginView.transform.Find("GotoChangePasswordBtn").GetComponent<Button>();
            LoginPasswordSeeBtn = LoginView.transform.Find("See").GetComponent<Button>();
            LoginPasswordNotSeeBtn = LoginView.transform.Find("NotSee").GetComponent<Button>();

            LoginBtn = LoginView.Find("LoginBtn").GetComponent<Button>();
            var registeEmailGroup =  RegisteView.Find("RegisteEmailContent");
            RegisteEmailInputField = registeEmailGroup.Find("RegisteEmailInputField").GetComponent<TMP_InputField>();
            ExplainText = registeEmailGroup.transform.Find("Explain").GetComponent<TMP_Text>();

            InfoBtn = registeEmailGroup.transform.Find("infoBtn").GetOrAddComponent<LongTouch>();

            var registePasswordGroup =  RegisteView.Find("RegistePasswordContent");
            RegistePasswordInputField = registePasswordGroup.Find("RegistePasswordInputField").GetComponent<TMP_InputField>();
            // The confirm field sits directly under RegisteView, not inside RegistePasswordContent
            // like the password field, so its path differs.
            RegisteConfirmPasswordInputField = RegisteView.Find("RegisteConfirmPasswordInputField").GetComponent<TMP_InputField>();
            RegisteBtn = RegisteView.Find("RegisteBtn").GetComponent<Button>();
            RegistePasswordSeeBtn = registePasswordGroup.transform.Find("See").GetComponent<Button>();
            RegistePasswordNotSeeBtn = registePasswordGroup.transform.Find("NotSee").GetComponent<Button>();
            // These DiffImage markers are the ones PasswordDiffAction flashes. They start hidden a
            // few lines below.
            PasswordDiffGa = RegistePasswordInputField.transform.Find("DiffImage").gameObject;
            ConfirmPasswordDiffGa = RegisteConfirmPasswordInputField.transform.Find("DiffImage").gameObject;

            LoginPrivacyPolicyToggle = LoginView.Find("PrivacyTog").GetComponent<Toggle>();
            LoginShowPrivacyPolicyButton = LoginPrivacyPolicyToggle.transform.Find("Button").GetComponent<Button>();
            RegistePrivacyPolicyToggle = RegisteView.Find("PrivacyTog").GetComponent<Toggle>();
            RegisteShowPrivacyPolicyButton = RegistePrivacyPolicyToggle.transform.Find("Button").GetComponent<Button>();

            // Checking the toggle only hides the red warning background. Unchecking it does not
            // bring the background back; only TwinkleRedStroke sets it again.
            LoginPrivacyPolicyToggle.onValueChanged.AddListener(on =>
            {
                if (on)LoginView.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(false);
            });
            RegistePrivacyPolicyToggle.onValueChanged.AddListener(on =>
            {
                if (on)RegisteView.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(false);
            });

            // With policy kind None both toggles are hidden. ShowPrivacyPolicy is then false, so
            // the click handlers skip the consent check.
            LoginPrivacyPolicyToggle.gameObject.SetActive(ShowPrivacyPolicy);
            RegistePrivacyPolicyToggle.gameObject.SetActive(ShowPrivacyPolicy);


            // The forgot-password button is shown only when Password.Editable equals NotEditable.
            // ShowView repeats this check on every show.
            GotoChangePasswordBtn.gameObject.SetActive(AccountStateManager.Instance.Config?.Distro.Profiles?.Password.Editable == EditableKind.NotEditable);
            
            PasswordDiffGa.gameObject.SetActive(false);
            ConfirmPasswordDiffGa.gameObject.SetActive(false);
            ExplainText.gameObject.SetActive(false);

            ExitBtn.onClick.AddListener(ClickExitBtn);
            RegisteViewBtn.onClick.AddListener(ClickRegisteViewBtn);
            LoginBtn.onClick.AddListener(ClickLoginBtn);
            GotoChangePasswordBtn.onClick.AddListener(ClickGotoChangePasswordBtn);
            LoginPasswordSeeBtn.onClick.AddListener(ClickLoginPasswordSeeBtn);
            LoginPasswordNotSeeBtn.onClick.AddListener(ClickLoginPasswordNotSeeBtn);
            RegistePasswordSeeBtn.onClick.AddListener(ClickRegistePasswordSeeBtn);
            RegistePasswordNotSeeBtn.onClick.AddListener(ClickRegistePasswordNotSeeBtn);
            RegisteBtn.onClick.AddListener(ClickRegisteBtn);

            InfoBtn.onLongTouch += ExplainTextLongTouchAction;
            // A dropdown choice reaches the login field only if it looks like an email. Other
            // strings are ignored.
            accountDropdown.OnValueChange += (accountStr) =>
            {
                if (RegexUtil.IsEmail(accountStr))
                {
                    LoginEmailInputField.text = accountStr;
                }
            };
            accountDropdown.FilterRules = (accountStr) =>
            {
                return RegexUtil.IsEmail(accountStr);
            };

            // These handlers are attached to events outside this view and are removed in
            // OnDestroy. If they were not removed, the events would keep calling into a destroyed
            // view.
            SdkEvents.LoginResultAction += OnLoginResult;
            CloudSaveUiUtil.SetRegisteViewAccountAction += SetRegisteViewAccount;
            CloudSaveUiUtil.PasswordDiffAction += PasswordDiffAction;


            LoginShowPrivacyPolicyButton.onClick.AddListener(() => AccountStateManager.Instance.Events.ShowPrivacyPolicy());
            RegisteShowPrivacyPolicyButton.onClick.AddListener(() => AccountStateManager.Instance.Events.ShowPrivacyPolicy());


            // Binds each placeholder and button label to a localization key through
            // CloudSaveUiUtil.AddLocalize.
            CloudSaveUiUtil.AddLocalize( LoginEmailInputField.transform.Find("Placeholder").GetComponent<TMP_Text>(), "cloudsave/email");
            CloudSaveUiUtil.AddLocalize( LoginPasswordInputField.transform.Find("Placeholder").GetComponent<TMP_Text>(), "cloudsave/password");
            CloudSaveUiUtil.AddLocalize( GotoChangePasswordBtn.transform.Find("Text").GetComponent<TMP_Text>(), "cloudsave/forget_password");
            CloudSaveUiUtil.AddLocalize( RegisteViewBtn.transform.Find("Text").GetComponent<TMP_Text>(), "cloudsave/registe");
            CloudSaveUiUtil.AddLocalize( LoginBtn.transform.Find("Text").GetComponent<TMP_Text>(), "cloudsave/login");
            CloudSaveUiUtil.AddLocalize( RegisteEmailInputField.transform.Find("Placeholder").GetComponent<TMP_Text>(), "cloudsave/email");
            CloudSaveUiUtil.AddLocalize( RegistePasswordInputField.transform.Find("Placeholder").GetComponent<TMP_Text>(), "cloudsave/password");
            CloudSaveUiUtil.AddLocalize( RegisteConfirmPasswordInputField.transform.Find("Placeholder").GetComponent<TMP_Text>(), "cloudsave/re_enter_password");
            CloudSaveUiUtil.AddLocalize( RegisteBtn.transform.Find("Text").GetComponent<TMP_Text>(), "cloudsave/registe");
            // The base initialisation runs only after every reference and listener above is in
            // place.
            base.InitView();
        }

        /// <summary>
        /// Undoes the three subscriptions made in InitView. The dropdown's own OnDestroy is called
        /// by hand, but only when the dropdown is not active and enabled.
        /// </summary>
        public void OnDestroy()
        {
            SdkEvents.LoginResultAction -= OnLoginResult;
            CloudSaveUiUtil.SetRegisteViewAccountAction -= SetRegisteViewAccount;
            CloudSaveUiUtil.PasswordDiffAction -= PasswordDiffAction;
            if (!accountDropdown.isActiveAndEnabled)
            {
                accountDropdown.OnDestroy();
            }
        }

        /// <summary>
        /// Failed results are ignored. Only a successful login hides the panel, through this
        /// class's HideView, which also clears the password fields.
        /// </summary>
        void OnLoginResult(IResult<AccountSuccessResult, Failure<AccountFailResult>> loginEventResult)
        {
            if (loginEventResult.IsOk())
            {
                HideView();
            }
        }

        /// <summary>
        /// A true argument shows the localized tip, with built-in fallback text if no translation
        /// is found. A false argument hides the tip again.
        /// </summary>
        void ExplainTextLongTouchAction(bool isLongTouch)
        {
            if (isLongTouch)
            {
                ExplainText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/email_registe_tips1","账号仅支持邮箱输入，且确保为有效正确的邮箱");
                ExplainText.gameObject.SetActive(true);
            }
            else
            {
                ExplainText.gameObject.SetActive(false);
            }
        }

        void SetRegisteViewAccount(string account)
        {
            suggestRegisteAccount = account;
        }

        /// <summary>
        /// Does nothing while the panel is inactive. Otherwise it shows both mismatch markers and
        /// hides them 2 seconds later through an MEC delayed call. Each call schedules its own
        /// hide, so the earliest pending hide ends the display.
        /// </summary>
        void PasswordDiffAction()
        {
            if (Active)
            {
                PasswordDiffGa.gameObject.SetActive(true);
                ConfirmPasswordDiffGa.gameObject.SetActive(true);
                MEC.Timing.CallDelayed(2f, () =>
                {
                    PasswordDiffGa.gameObject.SetActive(false);
                    ConfirmPasswordDiffGa.gameObject.SetActive(false);
                });
            }
        }
        
        /// <summary>
        /// Overwrites the login email field directly, without email validation or the dropdown.
        /// </summary>
        public void SetAccount(string account)
        {
            LoginEmailInputField.text = account;
        }

        /// <summary>
        /// Passes the account to the dropdown, which keeps the list of previously used accounts.
        /// </summary>
        public void AddUsedAccounts(string account)
        {
            accountDropdown.AddAccounts(account);
        }


        #region BtnClick

        /// <summary>
        /// Three cases. While the login form is showing, it broadcasts CloseCloudSaveView. From the
        /// register form, when both Official and OAuth login are accepted, it hides this panel and
        /// opens the general login view. Otherwise it just switches back to the login form.
        /// </summary>
        void ClickExitBtn()
        {
            if(LoginView.gameObject.activeInHierarchy)
            {
                EventSystem.Broadcast(NewUIEventEnum.CloseCloudSaveView, false);
            } else if(AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Official)
                && AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.OAuth))
            {
                HideView();
                EventSystem.Broadcast(NewUIEventEnum.OpenLoginView, "", false);
            } else
            {
                ClickLoginViewBtn();
            }
        }

        /// <summary>
        /// When registration is disabled, it shows the configured DisabledWarning, or built-in
        /// fallback text if that is empty, and stays on the login form. Otherwise it switches forms
        /// and fills in the suggested account once.
        /// </summary>
        public void ClickRegisteViewBtn()
        {
            if(passwordAuth.AllowRegister.Disabled)
            {
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, string.IsNullOrEmpty(passwordAuth.AllowRegister.DisabledWarning) ? "注册功能暂时关闭" : passwordAuth.AllowRegister.DisabledWarning, 2);
                return;
            }
            RegisteView.gameObject.SetActive(true);
            LoginView.gameObject.SetActive(false);
            if(!string.IsNullOrEmpty(suggestRegisteAccount))
            {
                RegisteEmailInputField.text = suggestRegisteAccount;
                suggestRegisteAccount = null;
            }
            TitleText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/registe","注册");
        }

        /// <summary>
        /// Shows the login form, hides the register form and sets the localized title. ShowView and
        /// ClickExitBtn both use it.
        /// </summary>
        void ClickLoginViewBtn()
        {
            RegisteView.gameObject.SetActive(false);
            LoginView.gameObject.SetActive(true);
            TitleText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/login","登录");
        }

        /// <summary>
        /// The login email is not cleared here. InvokeFirstValue lets the dropdown supply its first
        /// stored account instead, and the OnValueChange handler accepts it only if it is an email.
        /// </summary>
        private void InitInputField()
        {
            accountDropdown.InvokeFirstValue();
            LoginPasswordInputField.text = string.Empty;
            RegisteEmailInputField.text = string.Empty;
            RegistePasswordInputField.text = string.Empty;
            RegisteConfirmPasswordInputField.text = string.Empty;
        }

        public override void ShowView(params object[] objects)
        {
            // After the base show, SetAllDirty forces each TMP text component to rebuild so the
            // field text draws correctly.
            base.ShowView(objects);
            LoginEmailInputField.textComponent?.SetAllDirty();
            LoginPasswordInputField.textComponent?.SetAllDirty();
            RegisteEmailInputField.textComponent?.SetAllDirty();
            RegistePasswordInputField.textComponent?.SetAllDirty();
            RegisteConfirmPasswordInputField.textComponent?.SetAllDirty();

            // This calls base.HideView, not this class's override, so fields are not cleared and
            // the eye buttons are not reset. The code below still runs and resets the hidden
            // panel.
            if (AccountStateManager.Instance.OnlyLoginByOAuth() && !AccountStateManager.Instance.HasLoggedIn)
            {
                base.HideView();
            }
            ClickLoginViewBtn();
            InitInputField();

            // Tries an automatic login only when nobody is logged in and both the cached account
            // and the cached password are non-empty. The call is not awaited.
            if(!AccountStateManager.Instance.HasLoggedIn 
                && !string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount) 
                && !string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword))
            {
                AccountSdkController.DefaultLogin();
            }
            GotoChangePasswordBtn.gameObject.SetActive(AccountStateManager.Instance.Config?.Distro.Profiles?.Password.Editable == EditableKind.NotEditable);

            // Consent is reset on every show, so the user must tick the toggle again each time the
            // panel opens.
            LoginPrivacyPolicyToggle.isOn = false;
            RegistePrivacyPolicyToggle.isOn = false;

            // Clears the shake guard in case an earlier animation was cut off before it could
            // clear it.
            bShake = false;
        }

        public override void HideView(params object[] objects)
        {
            // The password fields are cleared, but both email fields keep their text, so
            // ClickRegisteBtn can still read the registration email after a hide.
            base.HideView(objects);
            LoginPasswordInputField.text = string.Empty;
            RegistePasswordInputField.text = string.Empty;
            RegisteConfirmPasswordInputField.text = string.Empty;

            // These handlers call SetInputFieldInvisible, so both password areas start masked,
            // with their NotSee buttons showing, on the next show.
            ClickLoginPasswordSeeBtn();
            ClickRegistePasswordSeeBtn();
        }

        /// <summary>
        /// Runs only when no other run is in progress. It shakes the parent of the chosen form 6
        /// times, by random offsets within ±5 on each axis, every 0.03 s (about 0.18 s in all). It
        /// then blinks the red background 3 times, off 0.2 s and on 0.2 s (1.2 s), and finally
        /// leaves the background visible only if the toggle is still off.
        /// </summary>
        private IEnumerator TwinkleRedStroke(bool isLoginView) // 闪烁的红色描边
        {
            if(!bShake)
            {
                bShake = true;
                var OptView = LoginView;
                var OptToggle = LoginPrivacyPolicyToggle;
                if(!isLoginView)
                {
                    OptView = RegisteView;
                    OptToggle = RegistePrivacyPolicyToggle;
                }

                // Both forms share one parent, so the original position is stored here and
                // restored after the shake, so random offsets do not build up.
                var orgpos = OptView.parent.GetComponent<RectTransform>().anchoredPosition;
                for(int i = 0; i < 6; ++i)  // 抖动的时间
                {
                    var x = UnityEngine.Random.Range(-5f, 5f);
                    var y = UnityEngine.Random.Range(-5f, 5f);
                    OptView.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(orgpos.x + x, orgpos.y + y);
                    yield return new WaitForSeconds(0.03f);
                }
                OptView.parent.GetComponent<RectTransform>().anchoredPosition = orgpos;

                for(int i = 0; i < 3; ++i)  // 闪烁的时间
                {
                    OptView.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(false);
                    yield return new WaitForSeconds(0.2f);
                    OptView.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(true);
                    yield return new WaitForSeconds(0.2f);
                }
                // If the user ticks the toggle during the blink, the red background ends hidden.
                OptView.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(!OptToggle.isOn);

                bShake = false;
            }
        }

        /// <summary>
        /// This is async void, so an exception here is not passed back to a caller. Hiding the
        /// panel after a successful login happens in OnLoginResult; the awaited result is only
        /// logged here.
        /// </summary>
        async void ClickLoginBtn()
        {
            if(ShowPrivacyPolicy && !LoginPrivacyPolicyToggle.isOn)
            {
                StartCoroutine(TwinkleRedStroke(true));
                return;
            }

            var resultPair = await AccountSdkController.EmailOrPhoneLogin(LoginEmailInputField.text, LoginPasswordInputField.text);
            UnityEngine.Debug.Log($"Login result is {resultPair}");
        }

        /// <summary>
        /// Hides this panel first, then opens the change-password view with the current login email
        /// and the UsernamePassword account type.
        /// </summary>
        void ClickGotoChangePasswordBtn()
        {
            HideView();
            AccountChangePasswordOptions options = new AccountChangePasswordOptions();
            options.Account = LoginEmailInputField.text;
            options.AccountType = UniversalSdkType.UsernamePassword;
            EventSystem.Broadcast(NewUIEventEnum.OpenChangeAccountPasswordView, options, false);
        }

        


        /// <summary>
        /// Masks the login password and swaps to the NotSee button, which undoes this through
        /// SetInputFieldVisible.
        /// </summary>
        void ClickLoginPasswordSeeBtn()
        {
            UiUtil.SetInputFieldInvisible(LoginPasswordInputField);
            LoginPasswordSeeBtn.gameObject.SetActive(false);
            LoginPasswordNotSeeBtn.gameObject.SetActive(true);
        }

        void ClickLoginPasswordNotSeeBtn()
        {
            UiUtil.SetInputFieldVisible(LoginPasswordInputField);
            LoginPasswordSeeBtn.gameObject.SetActive(true);
            LoginPasswordNotSeeBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// The two registration fields are masked together and unmasked together, so they always
        /// match each other.
        /// </summary>
        void ClickRegistePasswordSeeBtn()
        {
            UiUtil.SetInputFieldInvisible(RegistePasswordInputField);
            UiUtil.SetInputFieldInvisible(RegisteConfirmPasswordInputField);
            RegistePasswordSeeBtn.gameObject.SetActive(false);
            RegistePasswordNotSeeBtn.gameObject.SetActive(true);
        }

        void ClickRegistePasswordNotSeeBtn()
        {
            UiUtil.SetInputFieldVisible(RegistePasswordInputField);
            UiUtil.SetInputFieldVisible(RegisteConfirmPasswordInputField);
            RegistePasswordSeeBtn.gameObject.SetActive(true);
            RegistePasswordNotSeeBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Mirrors ClickExitBtn. When both login types are accepted, it moves to the general login
        /// view. Otherwise it returns to the login form inside this panel.
        /// </summary>
        void OnRegistSuccessHandle()
        {
            if(AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Official)
                && AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.OAuth))
            {
                HideView();
                EventSystem.Broadcast(NewUIEventEnum.OpenLoginView, "", false);
            } else
            {
                RegisteView.gameObject.SetActive(false);
                LoginView.gameObject.SetActive(true);
                TitleText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/login","登录");
            }
        }

        /// <summary>
        /// The register-disabled check runs before the consent check, so the disabled warning wins
        /// when both apply. The second argument to EmailRegiste is always an empty string.
        /// </summary>
        async void ClickRegisteBtn()
        {
            if(DisabledRegister)
            {
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, string.IsNullOrEmpty(passwordAuth.AllowRegister.DisabledWarning) ? "注册功能暂时关闭" : passwordAuth.AllowRegister.DisabledWarning, 2);
                return;
            }
            if(ShowPrivacyPolicy && !RegistePrivacyPolicyToggle.isOn)
            {
                StartCoroutine(TwinkleRedStroke(false));
                return;
            }

            var resultPair = await AccountSdkController.EmailRegiste(RegisteEmailInputField.text, "", RegistePasswordInputField.text, RegisteConfirmPasswordInputField.text);
            // On success, the registered email is copied into the login field. The copy still
            // works when OnRegistSuccessHandle has already hidden the panel, because HideView
            // leaves email fields unchanged.
            if (resultPair.Item1)
            {
                OnRegistSuccessHandle();
                LoginEmailInputField.text = RegisteEmailInputField.text;
            }
            UnityEngine.Debug.Log($"ClickRegisteBtn result is {resultPair}");
        }
        #endregion
    }
}
