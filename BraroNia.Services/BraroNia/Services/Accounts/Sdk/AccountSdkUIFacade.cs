/*
 * Drives the account SDK's login window. One root component attaches the login, register, email,
 * password, phone-verify, account-info and cloud-save panel components to named child objects and
 * switches between them. Panels open through direct calls or through EventSystem messages and
 * static actions; InitView subscribes these and OnDestroy removes them, so the two lists must stay
 * paired. Which panel serves as login or register is read from AccountStateManager's view state on
 * each call, not cached. Static helpers find or create the shared canvas and the window, and a
 * focus hook replays queued actions when the app regains focus.
 */
namespace BraroNia.Services.Accounts.Sdk
{
    using BraroNia.Services.Accounts.Localize;
    using BraroNia.Services.Accounts.Sdk.UI;
    using BraroNia.Services.Accounts.Utils;
    using BraroNia.Services.Accounts.Utils.UI;
    using BraroNia.Services.Core;
    using BraroNia.Services.Core.Libs;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class AccountSdkUIFacade : BaseUIView
    {
        private CommonPhoneVerifyView _commonPhoneVerifyView;
        private AccountLoginView _accountLoginView;
        private PhoneRegisteView _phoneRegisteView;
        private EmailLoginRegisteView _emailLoginRegisteView;

        private ChangeEmailView _changeEmailView;
        private AccountInformationView _accountInformationView;
        private AccountChangePasswordView _accountChangePasswordView;
        private CloudSaveInfoView _cloudSaveInfoView;
        private BaseUIView _currectShowView;
        private Queue<BaseUIView> _maskViews;

        /// <summary>
        /// Read only once, in InitView, to set AccountInformationBtn's visibility.
        /// SetAutoShowRightBottom must therefore run before InitView to have any effect, and
        /// ShowRightBottom shows the button regardless of this flag.
        /// </summary>
        private static bool _isAutoShowInfoBtn = true;

        public static void SetAutoShowRightBottom(bool isAutoShow)
        {
            _isAutoShowInfoBtn = isAutoShow;
        }
        private CanvasGroup _canvasGroup;

        public Button CloudSaveInfoBtn;
        public Button AccountInformationBtn;
        /// <summary>
        /// When set, GetAccountSdkUIFacade instantiates this prefab instead of the
        /// AccountSdkPrefabs/LoginWindow resource. It is consulted only when no facade exists yet.
        /// </summary>
        public static GameObject CustomLoginWindowPrefab;

        ///<summary>
        ///检查输入框，是否获得焦点，确保安卓左下角不自动弹出键盘
        /// </summary>
        public System.Action FocusActionList;

        /// <summary>
        /// Each transform.Find path must match a child name in the window prefab; a missing child
        /// makes Find return null and the next call throw. The panel components are attached here
        /// with AddComponent. The phone-verify panel is handed to the information panel, so both
        /// work with the same instance.
        /// </summary>
        public override void InitView()
        {
            CloudSaveInfoBtn = transform.Find("CloudSaveInfoBtn").GetComponent<Button>();
            AccountInformationBtn = transform.Find("AccountInformationBtn").GetComponent<Button>();
            _accountLoginView = transform.Find("AccountLoginView").gameObject.AddComponent<AccountLoginView>();
            _phoneRegisteView = transform.Find("PhoneRegisteView").gameObject.AddComponent<PhoneRegisteView>();
            _emailLoginRegisteView = transform.Find("EmailLoginRegisteView").gameObject.AddComponent<EmailLoginRegisteView>();

            _changeEmailView = transform.Find("ChangeEmailView").gameObject.AddComponent<ChangeEmailView>();
            _accountInformationView = transform.Find("AccountInformationView").gameObject.AddComponent<AccountInformationView>();
            _accountChangePasswordView = transform.Find("AccountChangePasswordView").gameObject.AddComponent<AccountChangePasswordView>();
            _commonPhoneVerifyView = transform.Find("CommonPhoneVerifyView").gameObject.AddComponent<CommonPhoneVerifyView>();
            _cloudSaveInfoView = transform.Find("CloudSaveInfoView").gameObject.AddComponent<CloudSaveInfoView>();
            _accountInformationView.SetPhoneVerifyView(_commonPhoneVerifyView);

            _canvasGroup = transform.GetComponent<CanvasGroup>();
            CloudSaveInfoBtn.onClick.AddListener(ClickInfoBtn);
            AccountInformationBtn.onClick.AddListener(ClickDataBtn);

            EventSystem.AddListener(NewUIEventEnum.CloseCloudSaveView, HideCloudSave);
            EventSystem.AddListener(NewUIEventEnum.OpenPhoneRegisteView, OpenPhoneRegisteView);
            EventSystem.AddListener(NewUIEventEnum.OpenEmailRegisteView, OpenEmailRegisteView);
            EventSystem.AddListener<AccountChangePasswordOptions>(NewUIEventEnum.OpenChangeAccountPasswordView, OpenChangePasswordView);

            EventSystem.AddListener<string>(NewUIEventEnum.OpenLoginView, OpenLoginView);
            EventSystem.AddListener(NewUIEventEnum.CloseLoginView, CloseAccountLoginView);
            EventSystem.AddListener(NewUIEventEnum.OpenChangeEmailView, OpenChangeEmailView);
            EventSystem.AddListener<string>(NewUIEventEnum.AddUseAccount, AddUsedAccount);

            //文本换行 解决@文本显示为@。。后面内容换行
            var inputfields = GetComponentsInChildren<TMPro.TMP_InputField>(true);
            foreach (TMPro.TMP_InputField field in inputfields)
            {
                if (field.textComponent != null)
                    field.textComponent.enableWordWrapping = true;
            }

            // Static events keep a reference to this instance until OnDestroy removes the same
            // handlers. A subscription added here without a matching removal there keeps firing
            // after the window is gone.
            SdkEvents.LogoutAction += LogOut;

            CommonUiUtil.FocusCheckAction += FoucusAction;
            CloudSaveUiUtil.AddAccountViewAction += AddUsedAccount;
            CloudSaveUiUtil.OpenBindPhoneViewAction += OpenBindPhoneViewAction;
            CloudSaveUiUtil.OpenLoginViewAction += OpenLoginViewAction;
            SdkEvents.LoginResultAction += OnLoginResult;

            // The null-conditional yields a bool?, so only an explicit false hides the button.
            // With AdditionalRules null the comparison is null == false, which is false, and the
            // button is shown.
            if (AccountStateManager.Instance.Config.Distro.AdditionalRules?.ShowCloudInfoButton == false)
            {
                CloudSaveInfoBtn.gameObject.SetActive(false);
            }
            else
            {
                CloudSaveInfoBtn.gameObject.SetActive(true);
            }

            AccountInformationBtn.gameObject.SetActive(_isAutoShowInfoBtn);
            // All panels start hidden; later events or ShowPasswordLoginUI decide which one
            // appears.
            _accountLoginView.HideView();
            _phoneRegisteView.HideView();
            _changeEmailView.HideView();
            _emailLoginRegisteView.HideView();
            _accountInformationView.HideView();
            _accountChangePasswordView.HideView();
            _commonPhoneVerifyView.HideView();
            _cloudSaveInfoView.HideView();
            base.InitView();
        }

        /// <summary>
        /// Unsubscribes the handlers InitView added. For the six panels checked below, a panel's
        /// own OnDestroy is called directly only when that panel is not active and enabled at that
        /// moment.
        /// </summary>
        public void OnDestroy()
        {
            EventSystem.RemoveListener(NewUIEventEnum.CloseCloudSaveView, HideCloudSave);
            EventSystem.RemoveListener(NewUIEventEnum.OpenPhoneRegisteView, OpenPhoneRegisteView);
            EventSystem.RemoveListener(NewUIEventEnum.OpenEmailRegisteView, OpenEmailRegisteView);
            EventSystem.RemoveListener<AccountChangePasswordOptions>(NewUIEventEnum.OpenChangeAccountPasswordView, OpenChangePasswordView);
            EventSystem.RemoveListener<string>(NewUIEventEnum.OpenLoginView, OpenLoginView);
            EventSystem.RemoveListener(NewUIEventEnum.CloseLoginView, CloseAccountLoginView);
            EventSystem.RemoveListener(NewUIEventEnum.OpenChangeEmailView, OpenChangeEmailView);
            EventSystem.RemoveListener<string>(NewUIEventEnum.AddUseAccount, AddUsedAccount);

            SdkEvents.LogoutAction -= LogOut;
            CommonUiUtil.FocusCheckAction -= FoucusAction;
            CloudSaveUiUtil.AddAccountViewAction -= AddUsedAccount;
            CloudSaveUiUtil.OpenBindPhoneViewAction -= OpenBindPhoneViewAction;
            CloudSaveUiUtil.OpenLoginViewAction -= OpenLoginViewAction;
            SdkEvents.LoginResultAction -= OnLoginResult;
            if (!_commonPhoneVerifyView.isActiveAndEnabled)
            {
                _commonPhoneVerifyView.OnDestroy();
            }

            if (!_accountLoginView.isActiveAndEnabled)
            {
                _accountLoginView.OnDestroy();
            }

            if (!_phoneRegisteView.isActiveAndEnabled)
            {
                _phoneRegisteView.OnDestroy();
            }

            if (!_emailLoginRegisteView.isActiveAndEnabled)
            {
                _emailLoginRegisteView.OnDestroy();
            }

            if (!_accountChangePasswordView.isActiveAndEnabled)
            {
                _accountChangePasswordView.OnDestroy();
            }

            if (!_cloudSaveInfoView.isActiveAndEnabled)
            {
                _cloudSaveInfoView.OnDestroy();
            }
        }

        /// <summary>
        /// Only logs whether the login result is Ok; it changes no UI state.
        /// </summary>
        private void OnLoginResult(IResult<AccountSuccessResult,Failure<AccountFailResult>> eventResult)
        {
            Singleton<LogHelper>.Instance.Log($"OnLoginResult {eventResult.IsOk()}");
        }

        /// <summary>
        /// Prepares the shared phone-verify panel for binding a phone to the current account, then
        /// shows it with its mask up and AccountInformationBtn disabled. The callback runs on
        /// either exit: closing the panel directly, or a successful bind.
        /// </summary>
        public void ShowCommonPhoneVerifyView(Action callback)
        {
            _commonPhoneVerifyView.SetTitleGa(_commonPhoneVerifyView.BindPhoneImageGa);
            _commonPhoneVerifyView.SetTitleText(Singleton<Localization>.Instance.GetNetLocalization("cloudsave/bind_phone", "绑定手机号"));
            var accountInfo = string.Format(Singleton<Localization>.Instance.GetNetLocalization("cloudsave/phone_bind_account", "手机号绑定后，可以用手机号登录账号，您现在的账号是：<color=#ffc952>{0}</color>"), AccountStateManager.Instance.State.User.Email);
            // The guide text quotes the user's email, so with no email it is hidden instead of
            // showing an empty highlight.
            if (string.IsNullOrEmpty(AccountStateManager.Instance.State.User.Email))
            {
                _commonPhoneVerifyView.HideGuideText();
            }
            else
            {
                _commonPhoneVerifyView.SetGuideText(accountInfo);
            }

            _commonPhoneVerifyView.SetDirectClose(delegate
            {
                AccountInformationBtn.interactable = true;
                _commonPhoneVerifyView.MaskGo.SetActive(false);
                callback?.Invoke();
            });

            // The field is re-enabled on every call before the check, so an earlier hidden state
            // does not carry over. It stays visible only for sessions logged in by
            // UsernamePassword; otherwise it is cleared and hidden.
            _commonPhoneVerifyView.PasswordInputField.gameObject.SetActive(true);
            if (AccountStateManager.Instance.State.Session.LoginBy != CoreKit.Config.UniversalSdkType.UsernamePassword)
            {
                _commonPhoneVerifyView.PasswordInputField.text = string.Empty;
                _commonPhoneVerifyView.PasswordInputField.gameObject.SetActive(false);
            }

            _commonPhoneVerifyView.MaskGo.SetActive(true);

            AccountInformationBtn.interactable = false;
            // Runs when the panel reports verification. A false result, or a bind call that
            // returns false, leaves the panel open with the mask up and AccountInformationBtn
            // still disabled. On success the callback runs first, then the UI is restored. The
            // AddUseAccount broadcast then reaches AddUsedAccount through the listener registered
            // in InitView, which adds the phone number to the current login panel's used accounts.
            _commonPhoneVerifyView.VerifyPhoneResult = async (result, phoneNumber, password, code) =>
            {
                if (result)
                {
                    //绑定手机号
                    var (bindResult, msg) = await AccountSdkController.AccountBindPhone(phoneNumber, password, code);
                    Debug.Log($"BindPhone result {(bindResult, msg)}");
                    if (bindResult)
                    {
                        callback?.Invoke();

                        AccountInformationBtn.interactable = true;
                        _commonPhoneVerifyView.MaskGo.SetActive(false);
                        EventSystem.Broadcast(NewUIEventEnum.AddUseAccount, phoneNumber);
                        _commonPhoneVerifyView.HideView();
                    }
                }

                return;
            };
            _commonPhoneVerifyView.ShowView();
        }

        /// <summary>
        /// Sets which login panel is visible from the login state. Logged in: both login panels are
        /// hidden. Not logged in and OAuth-only: both panels are hidden, and so are the two corner
        /// buttons. Otherwise the panel from GetLoginView is shown and the other one is hidden.
        /// </summary>
        public void ShowPasswordLoginUI()
        {
            LogHelper.Instance.Log($"InitChildView {AccountStateManager.Instance.HasLoggedIn}");
            if (AccountStateManager.Instance.OnlyLoginByOAuth()
                && !AccountStateManager.Instance.HasLoggedIn)
            {
                CloudSaveInfoBtn.gameObject.SetActive(false);
                AccountInformationBtn.gameObject.SetActive(false);
            }

            var defaultLoginView = this.GetLoginView();
            // The other of the two login panels; the cast gives both branches of the conditional
            // the common BaseUIView type.
            var hiddenView = defaultLoginView == _accountLoginView ? _emailLoginRegisteView : (BaseUIView)_accountLoginView;
            if (AccountStateManager.Instance.HasLoggedIn)
            {
                defaultLoginView.HideView();
                hiddenView.HideView();
            }
            else
            {
                if (AccountStateManager.Instance.OnlyLoginByOAuth())
                {
                    defaultLoginView.HideView();
                }
                else
                {
                    defaultLoginView.ShowView();
                }

                hiddenView.HideView();
            }


            // A banned user also gets the account-forbidden message for 2 seconds under
            // ShowLoadingTransformParent; panel visibility is already decided above.
            if (AccountStateManager.Instance.State.User != null && AccountStateManager.Instance.State.User.Banned)
            {
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, Singleton<Localization>.Instance.GetErrorCodeLocalization(LegacyErrCode.Account_forbidden, ""), 2.0f);
            }
        }

        /// <summary>
        /// The cloud-save and account-information panels are shown one at a time: each button hides
        /// the other panel first.
        /// </summary>
        public void ClickInfoBtn()
        {
            _accountInformationView.HideView();
            _cloudSaveInfoView.ShowView();
        }

        public void ClickDataBtn()
        {
            _cloudSaveInfoView.HideView();
            _accountInformationView.ShowView();
        }

        /// <summary>
        /// Shows and hides through the CanvasGroup instead of deactivating the GameObject, so the
        /// component and its subscriptions stay alive while hidden. base.ShowView and base.HideView
        /// are not called. _canvasGroup is set in InitView, so these methods need InitView to have
        /// run.
        /// </summary>
        public override void ShowView(params object[] objects)
        {
            _canvasGroup.alpha = 1;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            this.Active = true;
        }

        public override void HideView(params object[] objects)
        {
            _canvasGroup.alpha = 0;

            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
            this.Active = false;
        }

        public void HideRightBottom()
        {
            CloudSaveInfoBtn.gameObject.SetActive(false);
            AccountInformationBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Applies the same ShowCloudInfoButton rule as InitView, but always activates
        /// AccountInformationBtn and ignores the SetAutoShowRightBottom flag.
        /// </summary>
        public void ShowRightBottom()
        {
            if (AccountStateManager.Instance.Config.Distro.AdditionalRules?.ShowCloudInfoButton == false)
            {
                CloudSaveInfoBtn.gameObject.SetActive(false);
            }
            else
            {
                CloudSaveInfoBtn.gameObject.SetActive(true);
            }
            AccountInformationBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// Read from state on each call. PhoneOrEmail selects the account login panel. EmailOnly
        /// and every other value select the email panel, which also serves registration.
        /// </summary>
        public BaseUIView GetLoginView()
        {
            switch (AccountStateManager.Instance.State.View.LoginPlaneType)
            {
                case LoginPlaneType.PhoneOrEmail:
                    return _accountLoginView;
                case LoginPlaneType.EmailOnly:
                    return _emailLoginRegisteView;
                default:
                    return _emailLoginRegisteView;
            }
        }

        public BaseUIView GetCommonPhoneVerifyView()
        {
            return _commonPhoneVerifyView;
        }

        /// <summary>
        /// Phone selects the phone register panel. Email and any other value select the same email
        /// panel that GetLoginView can return.
        /// </summary>
        private BaseUIView GetRegisteView()
        {
            switch (AccountStateManager.Instance.State.View.RegisterPlaneType)
            {
                case RegisterPlaneType.Phone:
                    return _phoneRegisteView;
                case RegisterPlaneType.Email:
                    return _emailLoginRegisteView;
                default:
                    return _emailLoginRegisteView;
            }
        }

        private void OpenEmailRegisteView()
        {
            // This view is also returned by GetLoginView. ClickRegisteViewBtn runs after
            // ShowView, on the shown panel.
            _emailLoginRegisteView.ShowView();
            _emailLoginRegisteView.ClickRegisteViewBtn();
        }

        private void OpenPhoneRegisteView()
        {
            _phoneRegisteView.ShowView();
        }

        private void OpenChangePasswordView(AccountChangePasswordOptions options)
        {
            _accountChangePasswordView.ShowView(options);
        }

        /// <summary>
        /// Only a non-empty account is passed on to SetAccount, which reaches the same panel again
        /// through GetLoginView.
        /// </summary>
        private void OpenLoginView(string account)
        {
            GetLoginView().ShowView();
            if (!string.IsNullOrEmpty(account))
            {
                SetAccount(account);
            }
        }

        private void CloseAccountLoginView()
        {
            GetLoginView().HideView();
        }

        private void OpenChangeEmailView()
        {
            _changeEmailView.ShowView();
        }

        /// <summary>
        /// Acts only on a successful logout. It hides the phone register panel, and when only OAuth
        /// login is allowed it also hides the whole window through the CanvasGroup.
        /// </summary>
        private void LogOut(bool logoutSuccess)
        {
            if (logoutSuccess)
            {
                _phoneRegisteView.HideView();
                if (AccountStateManager.Instance.OnlyLoginByOAuth())
                {
                    this.HideView();
                }
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the current login panel; a panel of neither type is
        /// ignored.
        /// </summary>
        private void SetAccount(string account)
        {
            BaseUIView loginView = GetLoginView();
            if (loginView is AccountLoginView)
            {
                (loginView as AccountLoginView).SetAccount(account);
                return;
            }

            if (loginView is EmailLoginRegisteView)
            {
                (loginView as EmailLoginRegisteView).SetAccount(account);
                return;
            }
        }

        /// <summary>
        /// Reached from the AddUseAccount event and from CloudSaveUiUtil.AddAccountViewAction. Like
        /// SetAccount, it forwards to whichever login panel GetLoginView picks at that moment.
        /// </summary>
        private void AddUsedAccount(string account)
        {
            BaseUIView loginView = GetLoginView();
            if (loginView is AccountLoginView)
            {
                (loginView as AccountLoginView).AddUsedAccounts(account);
                return;
            }
            if (loginView is EmailLoginRegisteView)
            {
                (loginView as EmailLoginRegisteView).AddUsedAccounts(account);
                return;
            }
        }

        /// <summary>
        /// Opens the bind-phone flow through the information panel, then registers the action to
        /// run when that flow is hidden.
        /// </summary>
        private void OpenBindPhoneViewAction(Action action)
        {
            _accountInformationView.ClickBindPhoneBtn();
            _accountInformationView.SetHideBindPhoneCallback(action);
        }

        private void OpenLoginViewAction()
        {
            GetLoginView().ShowView();
        }

        /// <summary>
        /// Looks up the canvas by name, so the new instance is renamed to drop the "(Clone)" suffix
        /// that Instantiate adds; otherwise each call would miss it and create another.
        /// DontDestroyOnLoad keeps it across scene loads.
        /// </summary>
        public static Transform GetCloudSaveCanvas()
        {
            var go = GameObject.Find("AccountsCanvas");
            if (go == null)
            {
                go = GameObject.Instantiate(Singleton<ResourcesHelper>.Instance.Load<GameObject>("AccountSdkPrefabs/AccountsCanvas"));
                go.name = "AccountsCanvas";
                GameObject.DontDestroyOnLoad(go);
            }

            return go.transform;
        }

        /// <summary>
        /// Returns the existing facade if FindObjectOfType sees one; HideView leaves the GameObject
        /// active, so a hidden facade is still found. Otherwise it instantiates the custom or
        /// default window under the shared canvas and adds a new facade component to it.
        /// </summary>
        public static AccountSdkUIFacade GetAccountSdkUIFacade()
        {
            var accountSdkUIFacade = GameObject.FindObjectOfType<AccountSdkUIFacade>();
            if (accountSdkUIFacade == null)
            {
                var resPre = CustomLoginWindowPrefab;
                if(resPre == null)
                {
                    resPre = Singleton<ResourcesHelper>.Instance.Load<GameObject>("AccountSdkPrefabs/LoginWindow");
                }
                var parent = AccountSdkUIFacade.GetCloudSaveCanvas();
                var windowTransform = GameObject.Instantiate<GameObject>(resPre, parent).transform;
                accountSdkUIFacade = windowTransform.gameObject.AddComponent<AccountSdkUIFacade>();
            }

            return accountSdkUIFacade;
        }

        ///登录账号検测。
        ///ignore参数
        ///true 不检测右下角按钮
        ///false 检测右下角按钮
        public bool GetAccountisActiveAndEnabled(bool isIgnorerightbottombtn = true)
        {
            var isActive = false;
            if(_commonPhoneVerifyView && _commonPhoneVerifyView.isActiveAndEnabled)
            {
                isActive = true;
            }

             if (_accountLoginView && _accountLoginView.isActiveAndEnabled)
            {
                isActive = true;
            }

            if (_phoneRegisteView && _phoneRegisteView.isActiveAndEnabled)
            {
                isActive = true;
            }

            if (_emailLoginRegisteView && _emailLoginRegisteView.isActiveAndEnabled)
            {
                isActive = true;
            }

            if (_changeEmailView && _changeEmailView.isActiveAndEnabled)
            {
                isActive = true;
            }

            if (_accountInformationView && _accountInformationView.isActiveAndEnabled)
            {
                isActive = true;
            }

            if (_accountChangePasswordView && _accountChangePasswordView.isActiveAndEnabled)
            {
                isActive = true;
            }

            if (_cloudSaveInfoView && _cloudSaveInfoView.isActiveAndEnabled)
            {
                isActive = true;
            }

            if (!isIgnorerightbottombtn)
            {
                isActive |= CloudSaveInfoBtn.gameObject.activeSelf;
                isActive |= AccountInformationBtn.gameObject.activeSelf;
            }
            return isActive;
        }

        /// <summary>
        /// Static, so it can serve as an EventSystem handler without an instance. It resolves the
        /// facade through GetAccountSdkUIFacade, which creates the window if none exists, and hides
        /// that facade's current login panel.
        /// </summary>
        public static void HideCloudSave()
        {
            AccountSdkUIFacade.GetAccountSdkUIFacade().GetLoginView().HideView();
        }

        /// <summary>
        /// Queues the action on the multicast delegate; adding the same action twice makes it run
        /// twice.
        /// </summary>
        private void FoucusAction(System.Action action)
        {
            FocusActionList += action;
        }

        /// <summary>
        /// Unity message. On regaining focus, every queued action runs once in order and then the
        /// list is cleared, so each registration fires at most once. If an action throws, the clear
        /// is not reached and the list keeps its entries.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                if(null != FocusActionList)
                {
                    FocusActionList();
                    FocusActionList = null;
                }
            }
        }
    }
}
