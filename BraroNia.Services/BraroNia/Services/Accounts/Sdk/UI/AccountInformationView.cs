/*
 * Drives the account-information panel: it finds its child widgets by fixed hierarchy paths, fills
 * read-only rows from the current SDK state and decides which change, bind and logout buttons
 * appear. InitView must run first, because every other method uses the fields it resolves.
 * ShowView then rebuilds the rows and buttons from AccountStateManager, the agent hub and the
 * distro profile config each time the panel opens. Button handlers hide this panel and hand off to
 * other views through EventSystem broadcasts, dialog windows or the CommonPhoneVerifyView passed
 * to SetPhoneVerifyView. Shown values can be rewritten by handlers on the static FixDataString
 * event, and a coroutine places the button block under the text block once layout has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.Core.Libs;
using CoreKit.Agent;
using CoreKit.Config;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    /// <summary>
    /// Extends BaseUIView. InitView overwrites every public widget field from named children, so
    /// values assigned to these fields in the inspector are replaced at initialization.
    /// </summary>
    public class AccountInformationView : BaseUIView
    {
        /// <summary>
        /// Phone verification view shared by the change-phone and bind-phone handlers and by
        /// SetHideBindPhoneCallback. It stays null until SetPhoneVerifyView is called, and those
        /// three methods dereference it directly, so that call must come first.
        /// </summary>
        private CommonPhoneVerifyView _commonPhoneVerifyView;
        /// <summary>
        /// Each input field sits inside its own row object. ShowView shows or hides a whole row by
        /// toggling the field's parent, so each field must stay a direct child of its row.
        /// </summary>
        public TMP_InputField EmailInputField;
        public TMP_InputField PhoneNumberInputField;
        public TMP_InputField ChannelName_ChannelUidInputField;
        public TMP_InputField PlayerIdInputField;
        public TMP_InputField DeviceIdInputField;
        public TMP_InputField LocalCloudSaveTagInputField;
        public TMP_InputField ChannelUIDContentInputField;
        /// <summary>
        /// Root of the text rows, found under the child named EmailLoginRegisteContent.
        /// AdjustBtnContentPosition reads its height and local position to place the buttons.
        /// </summary>
        public Transform TextContent;
        /// <summary>
        /// Container of all action buttons. ShowView hides it as a whole when no one is logged in,
        /// whatever the single buttons were last set to.
        /// </summary>
        public Transform BtnContent;
        public Button ExitBtn;
        public Button ChangeEmailBtn;
        public Button ChangePhoneBtn;
        public Button BindPhoneBtn;
        public Button BindAppleBtn;
        public Button BindGoogleBtn;
        public Button LogOutBtn;
        public Button ChangePasswordBtn;
        /// <summary>
        /// One explanation text shared by every info button. Whichever long touch starts last
        /// writes its text here, and any release hides it.
        /// </summary>
        public TMP_Text ExplainText;
        /// <summary>
        /// Long-touch handlers on the InfoBtn child of each input field. InitView adds them if they
        /// are missing, and AddExplain sets their callbacks.
        /// </summary>
        public LongTouch EmailExplainLongTouch;
        public LongTouch PhoneNumberExplainLongTouch;
        public LongTouch ChannelName_ChannelUidExplainLongTouch;
        public LongTouch PlayerIdExplainLongTouch;
        public LongTouch DeviceIdExplainLongTouch;
        public LongTouch LocalCloudSaveTagExplainLongTouch;
        public LongTouch ChannelUIDLongTouch;
        /// <summary>
        /// Static hook that lets outside code rewrite a shown value, given its data type and raw
        /// string. FixData uses the result only when it is non-empty. Because the event is static,
        /// its subscribers are shared by every instance and stay until they are removed.
        /// </summary>
        public static event Func<AccountSdkController.DataType, string, string> FixDataString;
        
        /// <summary>
        /// Resolves every widget by a path relative to this transform, wires the button listeners
        /// and long-touch explanations, attaches localization keys to the labels, and only then
        /// calls the base init. If a child is renamed or moved, Find returns null and the
        /// GetComponent call after it throws, so these paths must match the prefab hierarchy.
        /// </summary>
        public override void InitView()
        {
            TextContent = transform.Find("EmailLoginRegisteContent");
            ExitBtn = TextContent.transform.Find("ExplainContent/Title/ExitBtn").GetComponent<Button>();
            BtnContent = transform.Find("BtnContent");
            EmailInputField = TextContent.Find("EmailContent/EmailInputField").GetComponent<TMP_InputField>();
            PhoneNumberInputField = TextContent.Find("PhoneNumberContent/PhoneNumberInputField").GetComponent<TMP_InputField>();
            ChannelName_ChannelUidInputField = TextContent.Find("ChannelName_ChannelUidContent/ChannelName_ChannelUidInputField").GetComponent<TMP_InputField>();
            ChannelUIDContentInputField = TextContent.Find("ChannelUIDContent/ChannelUIDContentInputField").GetComponent<TMP_InputField>();
            PlayerIdInputField = TextContent.Find("PlayerIdContent/PlayerIdInputField").GetComponent<TMP_InputField>();
            DeviceIdInputField = TextContent.Find("DeviceIdContent/DeviceIdInputField").GetComponent<TMP_InputField>();
            LocalCloudSaveTagInputField = TextContent.Find("LocalCloudSaveTagContent/LocalCloudSaveTagInputField").GetComponent<TMP_InputField>();
            ChangeEmailBtn = BtnContent.Find("ChangeEmailBtn").GetComponent<Button>();
            ChangePasswordBtn = BtnContent.Find("ChangePasswordBtn").GetComponent<Button>();
            ChangePhoneBtn = BtnContent.Find("ChangePhoneBtn").GetComponent<Button>();
            BindPhoneBtn = BtnContent.Find("BindPhoneBtn").GetComponent<Button>();
            BindAppleBtn = BtnContent.Find("BindAppleBtn").GetComponent<Button>();
            BindGoogleBtn = BtnContent.Find("BindGoogleBtn").GetComponent<Button>();
            LogOutBtn = BtnContent.Find("LogOutBtn").GetComponent<Button>();
            
            // GetOrAddComponent makes sure each InfoBtn has a LongTouch even when the prefab lacks
            // one, so AddExplain always has a handler to set.
            EmailExplainLongTouch = EmailInputField.transform.Find("InfoBtn").GetOrAddComponent<LongTouch>();
            PhoneNumberExplainLongTouch = PhoneNumberInputField.transform.Find("InfoBtn").GetOrAddComponent<LongTouch>();
            PlayerIdExplainLongTouch = PlayerIdInputField.transform.Find("InfoBtn").GetOrAddComponent<LongTouch>();
            ChannelName_ChannelUidExplainLongTouch= ChannelName_ChannelUidInputField.transform.Find("InfoBtn").GetOrAddComponent<LongTouch>();
            DeviceIdExplainLongTouch = DeviceIdInputField.transform.Find("InfoBtn").GetOrAddComponent<LongTouch>();
            LocalCloudSaveTagExplainLongTouch = LocalCloudSaveTagInputField.transform.Find("InfoBtn").GetOrAddComponent<LongTouch>();
            ChannelUIDLongTouch = ChannelUIDContentInputField.transform.Find("InfoBtn").GetOrAddComponent<LongTouch>();

            ExplainText = TextContent.Find("ExplainContent/Explain").GetComponent<TMP_Text>();
            // The explanation stays hidden until some info button reports the start of a long
            // touch.
            ExplainText.gameObject.SetActive(false);
            //按钮事件初始化
            ExitBtn.onClick.AddListener(ClickExitBtn);
            ChangeEmailBtn.onClick.AddListener(ClickChangeEmailBtn);
            ChangePasswordBtn.onClick.AddListener(ClickChangePasswordBtn);
            ChangePhoneBtn.onClick.AddListener(ClickChangePhoneBtn);
            BindPhoneBtn.onClick.AddListener(ClickBindPhoneBtn);
            BindAppleBtn.onClick.AddListener(ClickBindAppleBtn);
            BindGoogleBtn.onClick.AddListener(ClickBindGoogleBtn);
            LogOutBtn.onClick.AddListener(ClickLogOutBtn);
            // Only the key and the fallback text are captured here. The lookup runs inside the
            // callback each time a touch starts, so the text shown follows the localization in
            // effect at that moment.
            AddExplain(EmailExplainLongTouch, "cloudsave/to_verify_your_account_cloudsave", "用于登录蓝橙游戏账号以及接收验证邮件");
            AddExplain(PhoneNumberExplainLongTouch, "cloudsave/to_verify_your_cell_number_cloudsave", "用于登录蓝橙游戏账号以及接收验证码");
            AddExplain(ChannelName_ChannelUidExplainLongTouch, "cloudsave/channelname_channeluid_explain", "蓝橙统一账号的唯一标识");
            AddExplain(DeviceIdExplainLongTouch, "cloudsave/to_identify_your_device", "用于标识你的设备码");
            AddExplain(LocalCloudSaveTagExplainLongTouch, "cloudsave/to_identify_your_copy_of_localsave", "用于标识你的本地存档");
            AddExplain(ChannelUIDLongTouch, "cloudsave/thirdparty_channel_uid", "用于标识你在渠道的身份");
            AddExplain(PlayerIdExplainLongTouch, "cloudsave/player_id", "用于标识你在当前游戏内的身份");
            
            //设置提示文字
            TextContent.Find("ExplainContent/Title/Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/account_info");
            // Placeholders are localized for the email, phone, account id, device id and save tag
            // fields. The player id and channel uid fields get no placeholder key here.
            EmailInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/email");
            PhoneNumberInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/cell_number");
            ChannelName_ChannelUidInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/channel_name_channel_uid");
            DeviceIdInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/deviceid");
            LocalCloudSaveTagInputField.transform.Find("Placeholder").GetComponent<TMP_Text>().AddLocalize("cloudsave/save_id");
            ChangeEmailBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/change_email");
            ChangePasswordBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/reset_password");
            ChangePhoneBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/change_phone_number");
            BindPhoneBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/bind_phone");
            BindAppleBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("ui/bind_apple");
            BindGoogleBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("ui/bind_google_play");
            LogOutBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/logout");
            base.InitView();
        }

        /// <summary>
        /// Stores the shared verify view. It must be called before ClickChangePhoneBtn,
        /// ClickBindPhoneBtn or SetHideBindPhoneCallback, which use the stored reference directly.
        /// </summary>
        public void SetPhoneVerifyView(CommonPhoneVerifyView commonPhoneVerifyView)
        {
            _commonPhoneVerifyView = commonPhoneVerifyView;
        }

        /// <summary>
        /// Rows are hidden first and re-shown only when the current state has data. Reopening after
        /// a change therefore never shows a stale row. The e-mail and phone texts are cleared too,
        /// since the password reset reads them even while their rows are hidden.
        /// </summary>
        public override void ShowView(params object[] objects)
        {
            // Marks the text graphic of each field dirty so its layout and mesh are rebuilt on
            // this show. The null-conditional skips fields that have no text component assigned.
            EmailInputField.textComponent?.SetAllDirty();
            PhoneNumberInputField.textComponent?.SetAllDirty();
            ChannelName_ChannelUidInputField.textComponent?.SetAllDirty();
            PlayerIdInputField.textComponent?.SetAllDirty();
            DeviceIdInputField.textComponent?.SetAllDirty();
            LocalCloudSaveTagInputField.textComponent?.SetAllDirty();
            ChannelUIDContentInputField.textComponent?.SetAllDirty();
            
            EmailInputField.transform.parent.gameObject.SetActive(false);
            PhoneNumberInputField.transform.parent.gameObject.SetActive(false);
            EmailInputField.text = string.Empty;
            PhoneNumberInputField.text = string.Empty;
            ChannelName_ChannelUidInputField.transform.parent.gameObject.SetActive(false);
            PlayerIdInputField.transform.parent.gameObject.SetActive(false);
            DeviceIdInputField.transform.parent.gameObject.SetActive(false);

            // The save tag row is shown only when the events provider returns a non-empty id. When
            // the id is empty, the field keeps whatever text it held before, but its row is
            // hidden.
            var localDataId = AccountStateManager.Instance.Events.GetLocalDataId();
            if (!string.IsNullOrEmpty(localDataId))
            {
                LocalCloudSaveTagInputField.text = localDataId;
            }
            LocalCloudSaveTagInputField.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(localDataId));
            SdkState state = AccountStateManager.Instance.State;

            // The channel uid row first shows the hub's third-party user id. If the SDK user also
            // carries a native user id, that value replaces it further down.
            ChannelUIDContentInputField.transform.parent.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(AgentHub.Instance.userInfo.GetThirdPartyUserId()))
            {
                ChannelUIDContentInputField.text = AgentHub.Instance.userInfo.GetThirdPartyUserId();
                ChannelUIDContentInputField.transform.parent.gameObject.SetActive(true);
            }
            // With no SDK user, the email, phone, account id and player id rows all stay hidden
            // from the reset above, and only the device, save tag and channel uid rows can appear.
            if (state.User != null)
            {
                if (!string.IsNullOrEmpty(state.User.Email))
                {
                    EmailInputField.text = state.User.Email??"";
                    EmailInputField.transform.parent.gameObject.SetActive(true);
                    FixData(EmailInputField, state.User.Email, AccountSdkController.DataType.Email);
                }
                
                // A stored phone hides the bind button here. The logged-in branch below sets this
                // button again, so its final state is decided there.
                if (!string.IsNullOrEmpty(state.User.Phone))
                {
                    PhoneNumberInputField.text = state.User.Phone??"";
                    PhoneNumberInputField.transform.parent.gameObject.SetActive(true);
                    FixData(PhoneNumberInputField, state.User.Phone, AccountSdkController.DataType.Phone);
                    BindPhoneBtn.gameObject.SetActive(false);
                }
                
                // The row appears for any non-zero id, but only a positive id is written, so a
                // negative id gives a visible row with empty text. For example, Id 42 shows 42 and
                // Id -1 shows an empty field. FixData receives AccountName, not the id, so a hook
                // can replace the number with the account name.
                if (state.User.Id != 0)
                {
                    ChannelName_ChannelUidInputField.text = state.User.Id > 0 ? state.User.Id.ToString() : "";
                    ChannelName_ChannelUidInputField.transform.parent.gameObject.SetActive(true);
                    FixData(ChannelName_ChannelUidInputField, state.User.AccountName, AccountSdkController.DataType.UUID);
                }

                // Same rule as the account id, but the hook gets the player id as text. For
                // PlayerId -3 the field is left empty, yet the hook still receives "-3" and may
                // fill the field.
                if (state.User.PlayerId != 0)
                {
                    PlayerIdInputField.text = state.User.PlayerId > 0 ? state.User.PlayerId.ToString() : "";
                    PlayerIdInputField.transform.parent.gameObject.SetActive(true);
                    FixData(PlayerIdInputField, state.User.PlayerId.ToString(), AccountSdkController.DataType.UUID);
                }

                // A native user id overrides the third-party id set earlier. When the account
                // agent for the current login type is a ShangYouAccountAgent, the native name
                // replaces the id in the field.
                if (state.User.NativeUserInfo != null && !string.IsNullOrEmpty(state.User.NativeUserInfo.Id))
                {
                    ChannelUIDContentInputField.text = state.User.NativeUserInfo.Id;
                    ChannelUIDContentInputField.transform.parent.gameObject.SetActive(true);
                    if (AccountStateManager.Instance.Core.AgentAdaptor.AgentHub.GetAccountAgent(AccountStateManager.Instance.State.Session.LoginBy) is ShangYouAccountAgent shangYouAgent)
                    {
                        Debug.Log("NativeUserInfo.Name：" + state.User.NativeUserInfo.Name);
                        ChannelUIDContentInputField.text = state.User.NativeUserInfo.Name;
                    }
                    
                }
            }
            
            // The device row is shown on every call. The provider's device id wins, and
            // state.UniqueId is used only when that id is null, not when it is an empty string.
            var deviceId = AccountStateManager.Instance.Events.GetLocalDeviceId() ?? state.UniqueId;
            DeviceIdInputField.text = deviceId;
            DeviceIdInputField.transform.parent.gameObject.SetActive(true);
            FixData(DeviceIdInputField, deviceId, AccountSdkController.DataType.DeviceId);

            // Several blocks below each set some of the same buttons. Later assignments overwrite
            // earlier ones, so a button's final visibility comes from the last block that applies
            // to it, and the applet-login block runs last.
            if (AccountStateManager.Instance.HasLoggedIn)
            {
                LogOutBtn.gameObject.SetActive(true);
                bool hasLoginByPhone =
                    AccountStateManager.Instance.AcceptRegisterType(UniversalSdkType.Phone);
                bool hasLoginByEmail =
                    AccountStateManager.Instance.AcceptRegisterType(UniversalSdkType.UsernamePassword);
                SdkState curState = AccountStateManager.Instance.State;
                var profiles = AccountStateManager.Instance.Config.Distro.Profiles;
                // Email-only registration: change-email shows when the email profile's Editable is
                // Denied and the address is not validated yet; both phone buttons are hidden.
                if (hasLoginByEmail && !hasLoginByPhone)
                {
                    ChangeEmailBtn.gameObject.SetActive(profiles.Email.Editable == EditableKind.Denied && 
                                                        !curState.User.IsEmailValidated);
                    ChangePhoneBtn.gameObject.SetActive(false);
                    BindPhoneBtn.gameObject.SetActive(false);
                }
                
                // Phone-only registration: change-email is hidden. Bind shows when no phone is
                // stored and change shows when one is, each only when the phone profile's Editable
                // is Denied.
                if (hasLoginByPhone && !hasLoginByEmail)
                {
                    ChangeEmailBtn.gameObject.SetActive(false);
                    if (string.IsNullOrEmpty(curState.User.Phone))
                    {
                        BindPhoneBtn.gameObject.SetActive(profiles.Phone.Editable == EditableKind.Denied);
                        ChangePhoneBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        BindPhoneBtn.gameObject.SetActive(false);
                        ChangePhoneBtn.gameObject.SetActive(profiles.Phone.Editable == EditableKind.Denied);
                    }
                }

                // Both registration types: the email rule of the email-only case and the phone
                // rules of the phone-only case apply together.
                if (hasLoginByPhone && hasLoginByEmail)
                {
                    ChangeEmailBtn.gameObject.SetActive(profiles.Email.Editable == EditableKind.Denied 
                                                        && !curState.User.IsEmailValidated);
                    if (string.IsNullOrEmpty(curState.User.Phone))
                    {
                        BindPhoneBtn.gameObject.SetActive(profiles.Phone.Editable == EditableKind.Denied);
                        ChangePhoneBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        BindPhoneBtn.gameObject.SetActive(false);
                        ChangePhoneBtn.gameObject.SetActive(profiles.Phone.Editable == EditableKind.Denied);
                    }
                }

                bool hasLoginByGoogle =
                    AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Google);
                bool hasLoginByApple =
                    AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Apple);
                // A bind button needs its platform as an accepted login type, no linked Google
                // OpenId or Apple Sub, a profile Editable of Denied, and GetLegencyAvailable
                // returning true. The null-conditional access treats a missing GooglePlay or Apple
                // record as not linked.
                BindGoogleBtn.gameObject.SetActive(hasLoginByGoogle &&
                                                   string.IsNullOrEmpty(state.User.GooglePlay?.OpenId) &&
                                                   profiles.Google.Editable == EditableKind.Denied &&
                                                   AccountStateManager.Instance.Events.GetLegencyAvailable());
                BindAppleBtn.gameObject.SetActive(hasLoginByApple &&
                                                  string.IsNullOrEmpty(state.User.Apple?.Sub) &&
                                                  profiles.Apple.Editable == EditableKind.Denied &&
                                                  AccountStateManager.Instance.Events.GetLegencyAvailable());
                
                // An agent found for the current login type decides whether the two channel blocks
                // below run. Those blocks bring in the profiles' ChannelAllowed flags.
                var accountAgent = AccountStateManager.Instance.Core.AgentAdaptor.AgentHub.GetAccountAgent(AccountStateManager.Instance.State.Session.LoginBy);

                // First channel block: each Editable check from above also needs the matching
                // ChannelAllowed flag.
                if (accountAgent != null)
                {
                    ChangeEmailBtn.gameObject.SetActive(profiles.Email.Editable == EditableKind.Denied 
                                                        && !curState.User.IsEmailValidated
                                                        && profiles.Email.ChannelAllowed);
                    if (string.IsNullOrEmpty(curState.User.Phone))
                    {
                        BindPhoneBtn.gameObject.SetActive(profiles.Phone.Editable == EditableKind.Denied
                                                          && profiles.Phone.ChannelAllowed);
                        ChangePhoneBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        BindPhoneBtn.gameObject.SetActive(false);
                        ChangePhoneBtn.gameObject.SetActive(profiles.Phone.Editable == EditableKind.Denied
                                                            && profiles.Phone.ChannelAllowed);
                    }
                }
                // Logout shows unless the logout profile's Editable is Enabled. This replaces the
                // unconditional show at the top of this branch.
                LogOutBtn.gameObject.SetActive(profiles.LogOut.Editable != EditableKind.Enabled);

                // Second channel block: it sets the same buttons again, so when an agent is
                // present only ChannelAllowed and email validation decide these buttons, and the
                // Editable checks above no longer affect them.
                if (accountAgent != null)
                {
                    ChangeEmailBtn.gameObject.SetActive(!curState.User.IsEmailValidated && profiles.Email.ChannelAllowed);
                    LogOutBtn.gameObject.SetActive(profiles.LogOut.ChannelAllowed);
                    if (string.IsNullOrEmpty(curState.User.Phone))
                    {
                        BindPhoneBtn.gameObject.SetActive(profiles.Phone.ChannelAllowed);
                        ChangePhoneBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        BindPhoneBtn.gameObject.SetActive(false);
                        ChangePhoneBtn.gameObject.SetActive(profiles.Phone.ChannelAllowed);
                    }
                }

                // An applet login hides change-email, change-phone and bind-phone whatever the
                // blocks above decided. The bind-platform and logout buttons are left as set.
                if (curState.Session.LoginBy == UniversalSdkType.SignInByApplet)
                {
                    ChangeEmailBtn.gameObject.SetActive(false);
                    ChangePhoneBtn.gameObject.SetActive(false);
                    BindPhoneBtn.gameObject.SetActive(false);
                }
                
                BtnContent.gameObject.SetActive(true);
            }
            else
            {
                BtnContent.gameObject.SetActive(false);
            }

            // Active is captured before the base call. The repositioning coroutine starts only
            // when the panel was not active beforehand, so a refresh of an open panel keeps the
            // button position it already has.
            bool isShow = !Active;
            base.ShowView(objects);

            if (isShow)
            {
                StartCoroutine(AdjustBtnContentPosition());
            }
        }

        /// <summary>
        /// Replaces the handler's onLongTouch delegate instead of adding to it, so each info button
        /// has one explanation. A touch start hides the icon's inner Image/Image child and shows
        /// the localized text; a release shows the icon again and hides the shared text.
        /// </summary>
        private void AddExplain(LongTouch longTouch, string explainLocalizeKey, string defaultString)
        {
            longTouch.onLongTouch = isLongTouch =>
            {
                if (isLongTouch)
                {
                    longTouch.transform.Find("Image/Image").gameObject.SetActive(false);
                    ExplainText.text = Singleton<Localization>.Instance.GetNetLocalization(explainLocalizeKey, defaultString);
                    ExplainText.gameObject.SetActive(true);
                }
                else
                {
                    longTouch.transform.Find("Image/Image").gameObject.SetActive(true);
                    ExplainText.gameObject.SetActive(false);
                }
            };
        }

        #region Handler

        private void ClickExitBtn()
        {
            HideView();
        }

        /// <summary>
        /// This panel hides before the change-email view is opened by broadcast.
        /// </summary>
        private void ClickChangeEmailBtn()
        {
            HideView();
            EventSystem.Broadcast(NewUIEventEnum.OpenChangeEmailView, false);
        }

        /// <summary>
        /// Offers phone or email as the reset route. Each choice builds the options from the
        /// current field text. ShowView clears both fields and fills them only when the user has
        /// that value, so a route with no stored value sends an empty Account.
        /// </summary>
        private void ClickChangePasswordBtn()
        {
            var forgetPasswordLocalize = Singleton<Localization>.Instance.GetNetLocalization("forget_password", "忘记密码");
            var resetPasswordAfterVerifyLocalize = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/reset_password_after_verify", "通过账号邮箱、手机号可以重置新密码");
            var cellNumberLocalize = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/cell_number", "手机号");
            var emailLocalize = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/email", "邮箱");
            CommonUiUtil.ShowDialogWindow<object>(AccountSdkController.ShowLoadingTransformParent,
                forgetPasswordLocalize, resetPasswordAfterVerifyLocalize,
                (cellNumberLocalize,
                    () =>
                    {
                        var forgetPassword = new AccountChangePasswordOptions();
                        forgetPassword.Account = PhoneNumberInputField.text;
                        forgetPassword.AccountType = UniversalSdkType.Phone;
                        HideView();
                        EventSystem.Broadcast(NewUIEventEnum.OpenChangeAccountPasswordView, forgetPassword);
                    }),
                (emailLocalize,
                    () =>
                    {
                        var forgetPassword = new AccountChangePasswordOptions();
                        forgetPassword.Account = EmailInputField.text;
                        forgetPassword.AccountType = UniversalSdkType.UsernamePassword;
                        HideView();
                        EventSystem.Broadcast(NewUIEventEnum.OpenChangeAccountPasswordView, forgetPassword);
                    }));
        }

        /// <summary>
        /// Sets the verify view's title image, title text, guide text and result callback, then
        /// shows it. The current phone goes into the {0} slot of the localized format. Assigning
        /// VerifyPhoneResult replaces any earlier callback, so only the flow opened last answers.
        /// </summary>
        private void ClickChangePhoneBtn()
        {
            HideView();
            _commonPhoneVerifyView.SetTitleGa(_commonPhoneVerifyView.ChangePhoneImageGa);
            _commonPhoneVerifyView.SetTitleText(
                Singleton<Localization>.Instance.GetNetLocalization("cloudsave/change_phone_number", "修改手机号"));
            var guideText = string.Format(
                Singleton<Localization>.Instance.GetNetLocalization("cloudsave/phone_change_account",
                    "手机号更换后，需要用新的手机号登录账号，您现在的手机号是：<color=#ffc952>{0}</color>"), AccountStateManager.Instance.State.User.Phone);
            _commonPhoneVerifyView.SetGuideText(guideText);
            _commonPhoneVerifyView.VerifyPhoneResult = async (result, phoneNumber, password, code) =>
            {
                if (result)
                {
                    // The change request runs only after verification succeeds. Only a successful
                    // change announces the new number through AddUseAccount and closes the verify
                    // view; on failure the view stays open with only a log line.
                    var (changeResult, msg) = await AccountSdkController.PhoneChangeAccount(phoneNumber, password, code);
                    Debug.Log($"change phone result {(changeResult, msg)}");
                    if (changeResult)
                    {
                        EventSystem.Broadcast(NewUIEventEnum.AddUseAccount, phoneNumber);
                        _commonPhoneVerifyView.HideView();
                    }
                }
            };
            _commonPhoneVerifyView.ShowView();
        }

        /// <summary>
        /// Same setup as the change-phone flow, but the guide shows the current email, and the bind
        /// goes through EmailAccountBindPhone.
        /// </summary>
        internal void ClickBindPhoneBtn()
        {
            HideView();
            _commonPhoneVerifyView.SetTitleGa(_commonPhoneVerifyView.BindPhoneImageGa);
            _commonPhoneVerifyView.SetTitleText(
                Singleton<Localization>.Instance.GetNetLocalization("cloudsave/bind_phone", "绑定手机号"));
            var guideText = string.Format(
                Singleton<Localization>.Instance.GetNetLocalization("cloudsave/phone_bind_account",
                    "手机号绑定后，可以用手机号登录账号，您现在的账号是：<color=#ffc952>{0}</color>"), AccountStateManager.Instance.State.User.Email);
            // For applet logins the guide is not set, so the verify view keeps whatever guide text
            // it held before.
            if (AccountStateManager.Instance.State.Session.LoginBy != UniversalSdkType.SignInByApplet)
            {
                _commonPhoneVerifyView.SetGuideText(guideText);
            }
            
            _commonPhoneVerifyView.VerifyPhoneResult = async (result, phoneNumber, password, code) =>
            {
                if (result)
                {
                    // Awaited only on a successful verification. A successful bind announces the
                    // number and closes the verify view, as in the change flow.
                    var (bindResult, msg) =
                        await AccountSdkController.EmailAccountBindPhone(phoneNumber, password, code);
                    Debug.Log($"BindPhone result {(bindResult, msg)}");
                    if (bindResult)
                    {
                        EventSystem.Broadcast(NewUIEventEnum.AddUseAccount, phoneNumber);
                        _commonPhoneVerifyView.HideView();
                    }
                }
            };
            _commonPhoneVerifyView.ShowView();
        }

        /// <summary>
        /// Hides this panel and leaves the Apple bind flow to the events provider.
        /// </summary>
        private void ClickBindAppleBtn()
        {
            HideView();
            AccountStateManager.Instance?.Events.ClickBindApple();
        }
        
        private void ClickBindGoogleBtn()
        {
            HideView();
            AccountStateManager.Instance?.Events.ClickBindGoogle();
        }

        /// <summary>
        /// Adds to the verify view's AfterHideView event, so the action runs on every later hide of
        /// that view, including hides after a phone change. Calling this again adds the action a
        /// second time.
        /// </summary>
        internal void SetHideBindPhoneCallback(Action action)
        {
            _commonPhoneVerifyView.AfterHideView += action;
        }

        /// <summary>
        /// Logout happens only when the user confirms. The panel hides before LogoutAll runs, and
        /// cancel passes no action, so it only closes the dialog.
        /// </summary>
        private void ClickLogOutBtn()
        {
            Debug.Log("ClickLogOutBtn");
            var warnningLocalize = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/I_mul_tip6", "警告");
            var confirmLogoutLocalize = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/confirm_logout", "确定退出登录？");
            var confirmLocalize = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/confirm", "确定");
            var cancelLocalize = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/cancel", "取消");
            CommonUiUtil.ShowDialogWindow<object>(AccountSdkController.ShowLoadingTransformParent,
                warnningLocalize, confirmLogoutLocalize, (confirmLocalize, () =>
                {
                    HideView();
                    AccountSdkController.LogoutAll();
                }), (cancelLocalize, null));
        }

        /// <summary>
        /// Does nothing when FixDataString has no subscribers. With a hook, it turns on rich text
        /// for the field and its text component so markup in the result renders, then replaces the
        /// field text only when the result is non-empty. With several subscribers, the value used
        /// is the one the last handler returns.
        /// </summary>
        internal static void FixData(TMP_InputField inputField, string value, AccountSdkController.DataType dataType)
        {
            if (FixDataString != null)
            {
                var fixResult = FixDataString(dataType, value);
                inputField.richText = true;
                if (inputField.textComponent != null)
                {
                    inputField.textComponent.richText = true;
                }
                if (!string.IsNullOrEmpty(fixResult))
                {
                    inputField.text = fixResult;
                }
            }
        }
        #endregion

        private void OnDestroy()
        {
            
        }

        private void Start()
        {
            
        }

        /// <summary>
        /// Started by ShowView only when the panel goes from hidden to shown. It waits for the end
        /// of the frame so layout has sized TextContent before its height is read.
        /// </summary>
        IEnumerator AdjustBtnContentPosition()
        {
            // UI渲染在一帧后不能拿到同当的值,所以在渲染UI的时候设置大小为0在渲染完成后在显示
            transform.localScale = Vector3.zero;
            yield return new WaitForEndOfFrame();
            float height = TextContent.GetComponent<RectTransform>().sizeDelta.y;
            var btnSelfSizeDeltay = BtnContent.GetComponent<RectTransform>().sizeDelta.y;

            // The button block's local y is set to the text block's y minus half its height minus
            // 5. For example, text at y 100 with height 400 puts the buttons at 100 - (200 + 5) =
            // -105, while x is kept.
            BtnContent.localPosition = new Vector3(BtnContent.localPosition.x, TextContent.localPosition.y - ((height / 2) + 5) , 0);
            transform.localScale = Vector3.one;
        }
    }
}
