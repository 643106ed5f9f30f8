/*
 * Static front end for password-based account work: login, logout, registration, sending and
 * verifying codes, password reset, phone binding and account change, mostly returning a (success,
 * message) pair. Public methods validate input through RegexUtil and the Check helpers, then hand
 * off to private Base methods or straight to the shared PasswordAuthService, which makes the
 * service calls. Around those calls they throttle repeat clicks through FrequentCheckUtil by tag,
 * show and hide loading windows under the two parent objects, raise login or sign-up result events
 * on AccountStateManager for several failures, and usually show the final message. Exceptions
 * reach the caller through a local TempExp callback that stores expFunc's text in expResult, and
 * when set that text replaces the service result.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;
using System.Collections.Generic;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.UserAuthService;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Core.Libs;
using CoreKit.Agent;
using CoreKit.Config;
using UniRx;
using BraroNia.Services.Accounts;
using BraroNia.Services.Core;

namespace BraroNia.Services.Accounts.Sdk
{
    public static partial class AccountSdkController
    {
        public enum DataType
        {
            Email, Phone, DeviceId, UUID, CloudSaveIdentify, 
        };

        /// <summary>
        /// One PasswordAuthService shared by every method here. The login, register, code, reset,
        /// bind and change-account calls all go to it, and the two loading-parent properties below
        /// read and write its fields, so it is created by the static initializer before any of them
        /// can run.
        /// </summary>
        private static PasswordAuthService _agent = new PasswordAuthService();
        /// <summary>
        /// Forwards to the agent's field of the same name. Most loading windows and every ShowMsg
        /// call in this class use this parent, so setting it moves where those windows and messages
        /// appear.
        /// </summary>
        public static object ShowLoadingTransformParent
        {
            get
            {
                return _agent.ShowLoadingTransformParent;
            }
            set
            {
                _agent.ShowLoadingTransformParent = value;
            }
        }

        /// <summary>
        /// Forwards to the agent's field of the same name. This parent hosts the loading windows of
        /// SendSmsCode, SendEmailCode and UnbindMac, the SMS confirmation dialog, and the throttle
        /// windows of BaseChangePassword and VerifySmsCode.
        /// </summary>
        public static object ShowLoadingCloudSaveParent
        {
            get
            {
                return _agent.ShowLoadingCloudSaveParent;
            }
            set
            {
                _agent.ShowLoadingCloudSaveParent = value;
            }
        }

        /// <summary>
        /// Tags passed to FrequentCheckUtil to key its click-frequency checks. LOGINTAG is checked
        /// in BaseLogin, REGISTETAG in BaseRegeiste, CLICKFORGETPASSWORDTAG in BaseChangePassword,
        /// SENDSMSCODETAG in both SendSmsCode and SendEmailCode, and VERIFYSMSCODETAG in
        /// VerifySmsCode.
        /// </summary>
        public const string REGISTETAG = "RegisteTag";

        public const string LOGINTAG = "LoginTag";

        public const string CLICKFORGETPASSWORDTAG = "ClickForgetPasswordTag";

        public const string SENDSMSCODETAG = "SendSmsCodeTag";

        public const string SENDEMAILCODETAG = "SendEmailCodeTag";
        public const string VERIFYSMSCODETAG = "VerifySMSCodeTag";
        /// <summary>
        /// 账号密码登录
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="exp"></param>
        /// <param name="needSetChangeSvrMaxCount"></param>
        /// <returns></returns>
        private static async Task<(bool, string)> BaseLogin(string account, string password, Action<Exception> exp = null, bool needSetChangeSvrMaxCount = false)
        {
            string errMsg = string.Empty;

            (bool isFrequentClick, float maxFreezeTime) = FrequentCheckUtil.CheckFrequent(LOGINTAG);
            // When CheckFrequent reports a too-quick repeat, no service call is made. The loading
            // window is shown with the returned freeze time, the login result event gets a
            // FrequentClick error typed by MatchAccountTypeByAccount, and the caller receives the
            // operate_too_ofen text. No message is shown here; callers decide whether to display
            // it.
            if (isFrequentClick == true)
            {
                CommonUiUtil.ShowLoadingWindow(ShowLoadingTransformParent, maxFreezeTime);
                AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>() { Error = new AccountFailResult(AccountStateManager.Instance.MatchAccountTypeByAccount(account), "FrequentClick") }));
                return (false, Localization.Instance.GetNetLocalization("cloudsave/operate_too_ofen", "操作频繁，请稍后重试"));
            }

            // The window is opened with 15 as its time value and hidden once the agent's BaseLogin
            // completes, whatever pair it returned.
            CommonUiUtil.ShowLoadingWindow(ShowLoadingTransformParent, 15f);
            var retResult = await _agent.BaseLogin(account, password, exp, needSetChangeSvrMaxCount);
            CommonUiUtil.HideLoadingWindow(ShowLoadingTransformParent);
            return retResult;
        }

        /// <summary>
        /// 默认登录
        /// </summary>
        /// <returns></returns>
        public static async Task<(bool, string)> DefaultLogin()
        {
            (bool, string) expResult = default;
            (bool, string) result;
            LogHelper.Instance.Log($"LastLoginSuccessAccount: {AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount}");
            // Starting value. If either the cached account or the cached password is null or
            // empty, BaseLogin is never called, and this no_cache_data text is what gets shown and
            // returned.
            result = (false, Localization.Instance.GetNetLocalization("cloudsave/no_cache_data", "默认登录失败：没有缓存数据"));

            // Exceptions on the login path arrive here. expFunc logs the exception and returns the
            // server_error text, which is stored together with false in expResult.
            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }
            // Both cached fields must be non-empty. Login then runs with needSetChangeSvrMaxCount
            // set to true, as in EmailOrPhoneLogin.
            if (!string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount) && !string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword))
            {
                result = await BaseLogin(AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount, AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword, TempExp, true);
            }

            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            // expResult starts as default, (false, null), and only a TempExp call gives it a
            // non-null message. So the test just above keeps the service result when no exception
            // was reported and uses the exception text otherwise. Example: the server is
            // unreachable, TempExp sets (false, server_error text), and that pair replaces result
            // and is what gets shown.
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// Shared exception formatter behind all the TempExp callbacks. It logs the exception, or a
        /// fixed error line when given null, and always returns the localized server_error text, so
        /// every reported exception reaches the user as the same connection message.
        /// </summary>
        private static Func<Exception, string> expFunc = (expection) =>
        {
            if (expection != null)
            {
                LogHelper.Instance.LogError(expection);
            }
            else
            {
                LogHelper.Instance.LogError("异常没有捕捉到");
            }

            return Localization.Instance.GetNetLocalization("cloudsave/server_error", "无法连接到服务器，请稍后重试");
        };
        /// <summary>
        /// 退出登陆
        /// </summary>
        /// <returns></returns>
        public static (bool, string) LogoutAll()
        {
            (bool, string) result = (true, Localization.Instance.GetNetLocalization("cloudsave/logout_success", "退出登录成功"));
            // Not logged in: success is returned right away, without touching any agent and
            // without showing a message.
            if (AccountStateManager.Instance.HasLoggedIn == false)
            {
                return result;
            }

            CommonUiUtil.ShowLoadingWindow(ShowLoadingTransformParent, 1f);
            // The agent is looked up by State.CurrentLoginType here, while ExternalLogout looks it
            // up by Session.LoginBy.
            BaseAccountAgent destAgent = AccountStateManager.Instance.Core.AgentAdaptor.AgentHub.GetAccountAgent(AccountStateManager.Instance.State.CurrentLoginType);
            // No SDK agent for that type: the shared PasswordAuthService logs out synchronously,
            // and its own result, not the preset success pair, is shown and returned.
            if (destAgent == null)
            {
                result = _agent.Logout();
                CommonUiUtil.HideLoadingWindow(ShowLoadingTransformParent);
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            LogHelper.Instance.Log("LogOut start");
            // With an SDK agent the logout is only requested. The method returns the preset
            // success pair at once without waiting for the agent, and the loading window opened
            // above is not hidden here.
            destAgent.callLogout("");

            return result;
        }

        /// <summary>
        /// Logs out through the SDK agent found by Session.LoginBy. Without one,
        /// AccountStateManager.ExternalLogout runs at once. With one, it runs only after the hub's
        /// onLogout callback fires, and the success message is shown at that point.
        /// </summary>
        public static void ExternalLogout()
        {
            (bool, string) result = (true, Localization.Instance.GetNetLocalization("cloudsave/logout_success", "退出登录成功"));
            AgentHub agentHub = AccountStateManager.Instance.Core.AgentAdaptor.AgentHub;
            BaseAccountAgent destAgent = agentHub.GetAccountAgent(AccountStateManager.Instance.State.Session.LoginBy);
            if (destAgent == null)
            {
                LogHelper.Instance.Log("LogOut start");
                AccountStateManager.Instance.ExternalLogout();
                result = (true, Localization.Instance.GetNetLocalization("cloudsave/logout_success", "退出登录成功"));
                LogHelper.Instance.Log($"Logout end {result}");
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return;
            }

            // The handler is attached before callLogout, so an onLogout raised during that call is
            // still caught.
            agentHub.Callback.onLogout += LogoutAction;
            destAgent.callLogout("");

            LogHelper.Instance.Log("LogOut start");
            CommonUiUtil.ShowLoadingWindow(ShowLoadingTransformParent, 1f);

            // Runs on the hub's next onLogout, whichever agent raises it, because the agent
            // argument is not read. It detaches itself, so it handles a single event per
            // ExternalLogout call. If onLogout never fires, the handler stays attached and the
            // state is not cleared.
            void LogoutAction(SdkAgent agent)
            {
                AccountStateManager.Instance.ExternalLogout();
                agentHub.Callback.onLogout -= LogoutAction;
                CommonUiUtil.HideLoadingWindow(ShowLoadingTransformParent);
                result = (true, Localization.Instance.GetNetLocalization("cloudsave/logout_success", "退出登录成功"));
                LogHelper.Instance.Log($"Logout end {result}");
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
            }
        }
        /// <summary>
        /// 账号登陆接口，推荐调用
        /// </summary>
        /// <param name="account">可以是显示值去掉国家代码的手机号，或者邮箱账号</param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> EmailOrPhoneLogin(string account, string password)
        {
            (bool, string) expResult = default;
            (bool, string) result;
            result = (false, string.Empty);

            string errMsg = string.Empty;

            (bool accountCheckResult, bool passCheckResult) = (CheckAccountValid(account, ref errMsg).Item1, CheckLoginPasswordValid(password, ref errMsg));

            // Both checks ran in the tuple above, left to right, and each writes errMsg only when
            // it fails. So when both fail, the password message overwrites the account message and
            // is the one shown. Example: for an account 'abc' that matches neither pattern and the
            // password '123', errKey is InvalidAccount&Password and the message is pass_short.
            if (!accountCheckResult || !passCheckResult)
            {
                // The event's account type comes from MatchAccountTypeByAccount even though the
                // account may have failed validation.
                CoreKit.Config.UniversalSdkType loginType = AccountStateManager.Instance.MatchAccountTypeByAccount(account);

                var errKey = $"{(!accountCheckResult && !passCheckResult ? "InvalidAccount&Password" : (!accountCheckResult ? "InvalidAccount" : "InvalidPassword"))}";
                AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>() { Error = new AccountFailResult(loginType, errKey) }));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, errMsg, 4);
                result = (false, errMsg);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // Unlike DefaultLogin, this path does not show the final message; the caller gets it
            // in the returned pair. The expResult test picks the exception text when TempExp ran.
            result = await BaseLogin(account, password, TempExp, true);
            return !expResult.Item1 && expResult.Item2 == null ? result : expResult;

        }

        /// <summary>
        /// 基本注册过程
        /// </summary>
        /// <param name="account">邮箱账号或者手机号</param>
        /// <param name="code">验证码</param>
        /// <param name="password">登录密码</param>
        /// <param name="confirmPassword">确认密码</param>
        /// <param name="exp"></param>
        /// <returns></returns>
        private static async Task<(bool, string)> BaseRegeiste(string account, string code, string password, string confirmPassword, Action<Exception> exp = null)
        {
            string errMsg = string.Empty;
            (bool, string) result;
            // The mismatch is checked before the frequency gate, so it returns without a loading
            // window. It also calls OnPasswordDiffAction and raises a sign-up failure keyed
            // PasswordDifferent. No message is shown here; EmailRegiste and PhoneRegiste show the
            // returned text.
            if (confirmPassword != password)
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/different_password", "两次输入密码不一致，请检查密码"));
                CloudSaveUiUtil.OnPasswordDiffAction();
                CoreKit.Config.UniversalSdkType loginType = AccountStateManager.Instance.MatchAccountTypeByAccount(account);
                AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>() { Error = new AccountFailResult(loginType, "PasswordDifferent") }));
                return result;
            }

            (bool isFrequentClick, float maxFreezeTime) = FrequentCheckUtil.CheckFrequent(REGISTETAG);
            // Throttled registration mirrors BaseLogin: a loading window for the freeze time, a
            // FrequentClick sign-up failure event, and the operate_too_ofen text, with no service
            // call.
            if (isFrequentClick == true)
            {
                CommonUiUtil.ShowLoadingWindow(ShowLoadingTransformParent, maxFreezeTime);
                CoreKit.Config.UniversalSdkType loginType = AccountStateManager.Instance.MatchAccountTypeByAccount(account);
                AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>() { Error = new AccountFailResult(loginType, "FrequentClick") }));
                return (false, Localization.Instance.GetNetLocalization("cloudsave/operate_too_ofen", "操作频繁，请稍后重试"));
            }

            CommonUiUtil.ShowLoadingWindow(ShowLoadingTransformParent, 15f);
            // Only the account, code and password reach the agent; confirmPassword is used only by
            // the check above.
            var retResult = await _agent.BaseRegister(account, code, password, exp);
            CommonUiUtil.HideLoadingWindow(ShowLoadingTransformParent);
            return retResult;
        }

        /// <summary>
        /// 普通注册过程，不需要强制字段
        /// </summary>
        /// <param name="registeAccount"></param>
        /// <param name="verificationCode"></param>
        /// <param name="password"></param>
        /// <param name="confirmPassword"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> CommonRegiste(string registeAccount, string verificationCode, string password, string confirmPassword)
        {
            (bool, string) retResult;
            // Routing order is IsEmail first, then IsChinaPhoneNumber. Anything matching neither
            // goes to ChannelUidRegiste, which gets none of the inputs.
            if (RegexUtil.IsEmail(registeAccount))
            {
                retResult = await EmailRegiste(registeAccount, verificationCode, password, confirmPassword);
            }
            else if (RegexUtil.IsChinaPhoneNumber(registeAccount))
            {
                retResult = await PhoneRegiste(registeAccount, verificationCode, password, confirmPassword);
            }
            else
            {
                retResult = await ChannelUidRegiste();
            }

            return retResult;
        }

        /// <summary>
        /// email注册
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> EmailRegiste(string email, string verificationCode, string password, string confirmPassword)
        {
            (bool, string) expResult = default;
            (bool, string) result;
            result = (false, string.Empty);

            string errMsg = string.Empty;

            (bool, string) ValidateInput()
            {
                // Email format is checked before the password, so an input with both wrong reports
                // only InvalidEmail. errMsg holds the event key here, not display text; the
                // display text is the second item returned.
                if (!RegexUtil.IsEmail(email))
                {
                    errMsg = "InvalidEmail";
                    return (false, Localization.Instance.GetNetLocalization("cloudsave/email_format_invalid", "邮箱格式不正确，请输入正确的邮箱格式"));
                }

                // ValidatePassword's out text is shown as is. Its rules belong to RegexUtil and
                // are separate from CheckLoginPasswordValid, which login uses.
                if (!RegexUtil.ValidatePassword(password, out string passwordErr))
                {
                    errMsg = "InvalidPassword";
                    return (false, passwordErr);
                }

                return (true, string.Empty);
            }

            (bool isValid, string validateMsg) = ValidateInput();
            if (!isValid)
            {
                // The failure event carries UsernamePassword as the type, and the entered email in
                // Details under 'account'.
                Failure<AccountFailResult> failure = new Failure<AccountFailResult>()
                {
                    Error = new AccountFailResult(UniversalSdkType.UsernamePassword, errMsg),
                    Details = new Dictionary<string, string> { { "account", email } },
                };
                AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(failure));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, validateMsg, 4);
                result = (false, validateMsg);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }
            // Validation passed, but BaseRegeiste still checks that the two passwords match and
            // applies the frequency gate before calling the service. Whichever pair wins the
            // expResult test is shown before returning.
            result = await BaseRegeiste(email, verificationCode, password, confirmPassword, TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// 手机注册
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <param name="verificationCode"></param>
        /// <param name="password"></param>
        /// <param name="confirmPassword"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> PhoneRegiste(string phoneNumber, string verificationCode, string password, string confirmPassword)
        {
            (bool, string) expResult = default;
            (bool, string) result;
            result = (false, string.Empty);

            string errMsg = string.Empty;
            // CheckAccountValid accepts email addresses as well as phone numbers. An email passes
            // here and is rejected only by the IsValidNationalPhoneNumber test below, which shows
            // a message but raises no sign-up event.
            bool phoneResult = CheckAccountValid(phoneNumber, ref errMsg).Item1;
            // The account's message comes first, as in EmailRegiste; the password's shows only
            // for a valid account.
            bool passResult = RegexUtil.ValidatePassword(password, out string passwordErr);
            if (!phoneResult || !passResult)
            {
                errMsg = phoneResult ? passwordErr : errMsg;
                // The event key names which check failed (both, account only, or password only)
                // and is always reported under the Phone type.
                var errKey = $"{(!phoneResult && !passResult ? "InvalidAccount&Password" : (!phoneResult ? "InvalidAccount" : "InvalidPassword"))}";
                AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>() { Error = new AccountFailResult(UniversalSdkType.Phone, errKey) }));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, errMsg, 4);
                result = (false, errMsg);
                return result;
            }

            if (!RegexUtil.IsValidNationalPhoneNumber(phoneNumber))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/phone_format_invalid", "手机号格式不正确，请输入正确的手机号格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // BaseRegeiste takes the phone number as the account; MatchAccountTypeByAccount inside
            // it picks the type used in its failure events.
            result = await BaseRegeiste(phoneNumber, verificationCode, password, confirmPassword, TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }
        /// <summary>
        /// 解除mac绑定
        /// </summary>
        /// <returns></returns>
        public static async Task<(bool, string)> UnbindMac()
        {
            // Requires HasLoggedIn; otherwise the not_login text is shown and returned with false.
            if(AccountStateManager.Instance.HasLoggedIn == false)
            {
                (bool, string) result = (false, Localization.Instance.GetNetLocalization("cloudsave/not_login", "您尚未登录，请先登录"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            (bool, string) expResult = default;
            (bool, string) returnResult;
            returnResult = (false, string.Empty);
            CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, 15f);
            await Task.Delay(0);
            CommonUiUtil.HideLoadingWindow(ShowLoadingCloudSaveParent);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? returnResult : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// 发送短信验证码
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> SendSmsCode(string phoneNumber)
        {
            (bool, string) result = (false, string.Empty);

            (bool, string) expResult = default;
            // The format is checked before the dialog opens, so an invalid number shows
            // phone_format_invalid without asking the user anything.
            if (!RegexUtil.IsValidNationalPhoneNumber(phoneNumber))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/phone_format_invalid", "手机号格式不正确，请输入正确的手机号格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            // Completed by whichever dialog button is pressed. The method awaits it below, so it
            // stays pending until the user answers. TrySetResult keeps a second completion from
            // throwing.
            var tcs = new TaskCompletionSource<(bool, string)>();

            // Runs as async void from the dialog's confirm button, so SendSmsCode learns its
            // outcome only through tcs.
            async void OkSendSmsCode()
            {
                // The frequency check runs when the user confirms, not when the dialog opens. When
                // throttled, the window gets a random freeze between 1 and 2 (NextDouble lies in
                // [0, 1), plus 1), and the result goes straight to tcs, so the caller's ShowMsg
                // then displays operate_too_ofen.
                if (FrequentCheckUtil.CheckFrequent(SENDSMSCODETAG).Item1)
                {
                    float freezeTime = (float)(new System.Random().NextDouble() + 1);
                    CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, freezeTime);
                    result = (false, Localization.Instance.GetNetLocalization("cloudsave/operate_too_ofen", "操作频繁，请稍后重试"));
                    tcs.TrySetResult(result);
                    return;
                }
                CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, 15f);

                Action<Exception> TempExp = (ex) =>
                {
                    expResult = (false, expFunc(ex));
                };

                result = await _agent.SendSmsCode(phoneNumber, TempExp);
                if (result.Item1)
                {
                    // On success the wait text is set from SENDSMSCODETAG's freeze time, read
                    // through GetFreezeTime with false as its second argument.
                    CommonUiUtil.SetWaitSmsText(FrequentCheckUtil.GetFreezeTime(SENDSMSCODETAG, false));
                }
                tcs.TrySetResult(result);

                // The loading window is hidden only after tcs has been completed with the agent's
                // result.
                CommonUiUtil.HideLoadingWindow(ShowLoadingCloudSaveParent);

            }

            // Cancel completes tcs with the user_cancel text, which the caller shows. No service
            // call or frequency check takes place.
            void CancelSendSmsCode()
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/user_cancel", "取消发送"));
                tcs.TrySetResult(result);
            }

            CommonUiUtil.ShowDialogWindow(ShowLoadingCloudSaveParent,
                              Localization.Instance.GetNetLocalization("cloudsave/confirm_phone_number", "确认手机号码"),
                              string.Format(Localization.Instance.GetNetLocalization("cloudsave/goto_send_smdcode", "我们将发送验证码短信到这个号码  {0}"), phoneNumber),
                              (Localization.Instance.GetNetLocalization("cloudsave/confirm", "确定"), OkSendSmsCode),
                              (Localization.Instance.GetNetLocalization("cloudsave/cancel", "取消"), CancelSendSmsCode)
                          );

            // Resumes once either button has completed tcs. expResult is set only if the agent
            // reported an exception through TempExp, and in that case its server_error text
            // replaces the result.
            result = await tcs.Task;
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// 发送邮箱验证码
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> SendEmailCode(string email)
        {
            (bool, string) result = (false, string.Empty);

            (bool, string) expResult = default;

            // Unlike SendSmsCode there is no confirmation dialog, and the frequency check runs
            // straight after the format check.
            if (!RegexUtil.IsEmail(email))
            {
                result = (false, Localization.Instance.GetNetLocalization("Err/Email_format_err", "邮箱格式错误，请输入正确的邮箱格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            // This uses SENDSMSCODETAG, the tag SendSmsCode uses, so SMS and email code requests
            // are throttled under one tag. The wait text below reads the same tag.
            if (FrequentCheckUtil.CheckFrequent(SENDSMSCODETAG).Item1)
            {
                float freezeTime = (float)(new System.Random().NextDouble() + 1);
                CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, freezeTime);
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/operate_too_ofen", "操作频繁，请稍后重试"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, 15f);

            Action<Exception> TempExp = (ex) =>
            {
                expResult = (false, expFunc(ex));
            };

            result = await _agent.SendEmailVerificationCode(email, TempExp);
            if (result.Item1)
            {
                CommonUiUtil.SetWaitSmsText(FrequentCheckUtil.GetFreezeTime(SENDSMSCODETAG, false));
                // On success two messages are shown in turn: email_sent here, then the returned
                // result text at the end.
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, Localization.Instance.GetNetLocalization("cloudsave/email_sent", "已发送邮件到绑定的邮箱，请在邮箱中确认修改操作"), 4);
            }

            CommonUiUtil.HideLoadingWindow(ShowLoadingCloudSaveParent);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// 基本通过账号密码和短信验证码改变密码
        /// </summary>
        /// <param name="account"></param>
        /// <param name="newpassword"></param>
        /// <param name="smsCode"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        private static async Task<(bool, string)> BaseChangePassword(string account, string newpassword, string smsCode, Action<Exception> exp)
        {
            (bool, string) result = (false, string.Empty);

            (bool isFrequentClick, float maxFreezeTime) = FrequentCheckUtil.CheckFrequent(CLICKFORGETPASSWORDTAG);
            // The throttle window appears under ShowLoadingCloudSaveParent, while the normal
            // loading window below uses ShowLoadingTransformParent.
            if (isFrequentClick == true)
            {
                CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, maxFreezeTime);
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/operate_too_ofen", "操作频繁，请稍后重试"));
                return result;
            }
            CommonUiUtil.ShowLoadingWindow(ShowLoadingTransformParent, 10f);
            // The reset route follows MatchAccountTypeByAccount. Phone resets with the SMS code;
            // UsernamePassword resets by email without it. Any other type matches no case, so
            // result stays (false, empty) after the window is shown and hidden.
            switch (AccountStateManager.Instance.MatchAccountTypeByAccount(account))
            {
                case UniversalSdkType.Phone:
                    {
                        result = await _agent.ResetPasswordByPhone(account, newpassword, smsCode, exp);
                    }
                    break;
                case UniversalSdkType.UsernamePassword:
                    {
                        result = await _agent.ResetPasswordByEmail(account, newpassword, exp);
                    }
                    break;
            }
            CommonUiUtil.HideLoadingWindow(ShowLoadingTransformParent);
            return result;
        }

        /// <summary>
        /// 改变密码接口，推荐使用，自动适配修改的账号密码
        /// </summary>
        /// <param name="account"></param>
        /// <param name="newpassword"></param>
        /// <param name="confirmPassword"></param>
        /// <param name="smdCode">修改密码只有phone用此参数，phone需要传入smdCode</param>
        /// <returns></returns>
        public static async Task<(bool, string)> CommonChangePassword(string account, string newpassword, string confirmPassword, string smdCode = "")
        {
            var result = default((bool, string));
            
            // Format and AcceptLoginType must both pass. An address that matches IsEmail while
            // UsernamePassword is not accepted falls through to the phone test and ends with
            // account_invalid.
            if (RegexUtil.IsEmail(account) && AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.UsernamePassword))
            {
                result = await EmailChangePassword(account, newpassword, confirmPassword);
            }
            else if(RegexUtil.IsValidNationalPhoneNumber(account) && AccountStateManager.Instance.AcceptLoginType(UniversalSdkType.Phone))
            {
                // smdCode defaults to empty and only this phone branch uses it.
                // PhoneChangePassword rejects it unless IsSixNumber accepts it.
                result = await PhoneChangePassword(account, newpassword, confirmPassword, smdCode);
            }
            else
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/account_invalid", "账号格式不正确"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
            }
            
            return result;
            
        }

        /// <summary>
        /// 通过弹出的输入框修改邮箱账号密码
        /// </summary>
        /// <param name="account"></param>
        /// <param name="newpassword"></param>
        /// <param name="confirmPassword"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> EmailChangePassword(string account, string newpassword, string confirmPassword)
        {
            (bool, string) expResult = default;
            (bool, string) result;
            result = (false, string.Empty);

            #region email参数验证        
            // Checks run in this order: email format, password match (which also calls
            // OnPasswordDiffAction), then the account and password rules. The first failure is
            // shown and returned.
            if (!RegexUtil.IsEmail(account))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/email_format_invalid", "邮箱格式不正确，请输入正确的邮箱格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            if (newpassword != confirmPassword)
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/different_password", "两次输入密码不一致，请检查密码"));
                CloudSaveUiUtil.OnPasswordDiffAction();
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            string errMsg = string.Empty;
            // Short-circuit: ValidatePassword runs only if CheckAccountValid passed, and its out
            // argument overwrites errMsg whenever it runs. So the text shown is the account error
            // or the password error, never both.
            if (!CheckAccountValid(account, ref errMsg).Item1 || !RegexUtil.ValidatePassword(newpassword, out errMsg))
            {
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, errMsg, 4);
                result = (false, errMsg);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // Empty SMS code: for an account that MatchAccountTypeByAccount types as
            // UsernamePassword, BaseChangePassword calls ResetPasswordByEmail, which does not take
            // the code.
            result = await BaseChangePassword(account, newpassword, "", TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            #endregion
            return finalResult;
        }

        /// <summary>
        /// 通过弹出的输入框修改手机账号密码
        /// </summary>
        /// <param name="account"></param>
        /// <param name="newpassword"></param>
        /// <param name="confirmPassword"></param>
        /// <param name="smsCode">校验短信验证码必须提供</param>
        /// <returns></returns>
        public static async Task<(bool, string)> PhoneChangePassword(string account, string newpassword, string confirmPassword, string smsCode)
        {
            (bool, string) expResult = default;
            (bool, string) result;
            result = (false, string.Empty);

            #region phone参数验证        
            // The phone path adds a six-digit code check before the password match; apart from
            // that its order mirrors EmailChangePassword.
            if (!RegexUtil.IsValidNationalPhoneNumber(account))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/phone_format_invalid", "手机号格式不正确，请输入正确的手机号格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }
            if (!RegexUtil.IsSixNumber(smsCode))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/input_six_number_smscode", "请输入您收到的六位数字验证码"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            if (newpassword != confirmPassword)
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/different_password", "两次输入密码不一致，请检查密码"));
                CloudSaveUiUtil.OnPasswordDiffAction();
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            string errMsg = string.Empty;
            if (!CheckAccountValid(account, ref errMsg).Item1 || !RegexUtil.ValidatePassword(newpassword, out errMsg))
            {
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, errMsg, 4);
                result = (false, errMsg);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // The SMS code reaches ResetPasswordByPhone when MatchAccountTypeByAccount types the
            // account as Phone.
            result = await BaseChangePassword(account, newpassword, smsCode, TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            #endregion
            return finalResult;
        }

        /// <summary>
        /// Email账号绑定此注意手机
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="password"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> EmailAccountBindPhone(string phone, string password, string code)
        {
            (bool, string) expResult = default;
            (bool, string) result = (false, string.Empty);
            
            // Only the phone format is checked locally; the password and code are passed to the
            // agent as given.
            if (!RegexUtil.IsValidNationalPhoneNumber(phone))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/phone_format_invalid", "手机号格式不正确，请输入正确的手机号格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // autoLogout and showDialog are both true here and both false in AccountBindPhone.
            // Otherwise the two methods make the same call.
            result = await _agent.EmailAccountBindPhone(phone, password, code, autoLogout: true, showDialog: true, TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// phone账号绑定此邮箱
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="password"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> AccountBindPhone(string phone, string password, string code)
        {
           
            (bool, string) expResult = default;
            (bool, string) result = (false, string.Empty);

            // Same local format guard as EmailAccountBindPhone, with the same message on failure.
            if (!RegexUtil.IsValidNationalPhoneNumber(phone))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/phone_format_invalid", "手机号格式不正确，请输入正确的手机号格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }
            result = await _agent.EmailAccountBindPhone(phone, password, code, autoLogout: false, showDialog:false, TempExp);
            
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// 基础改变账号(仅仅只管接口返回值)接口，不会处理账号数据，需要使用返回值继续手动处理
        /// </summary>
        /// <param name="newAccount">需要改变的账号（手机或者邮箱）</param>
        /// <param name="password"></param>
        /// <param name="code">验证码</param>
        /// <param name="exp">异步接口的异常捕捉，通常不需要传入</param>
        /// <returns></returns>
        private static async Task<(bool, string)> BaseChangeAccount(string newAccount, string password,string code, Action<Exception> exp)
        {
            string errMsg = string.Empty;
            
            // A direct pass-through. Unlike the other Base methods it has no frequency check and
            // no loading window, and its callers do all the validation.
            return await _agent.BaseChangeAccount(newAccount, password, code, exp);
            
        }

        /// <summary>
        /// 通用改变账号(仅仅只管接口返回值)接口，不会处理账号数据，需要使用返回值继续手动处理 
        /// </summary>
        /// <param name="newAccount">需要改变的账号（手机或者邮箱）</param>
        /// <param name="password">登录密码</param>
        /// <param name="code">验证码</param>
        /// <param name="confirmNewAccount"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> CommonChangeAccount(string newAccount, string password, string code, string confirmNewAccount)
        {
            var result = default((bool, string));
            // Checks State.Status for LoggedIn, whereas UnbindMac and LogoutAll read HasLoggedIn.
            if (AccountStateManager.Instance.State.Status != LoginStatus.LoggedIn)
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/not_login", "您尚未登录，请先登录"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            // The route follows the login panel type, not the shape of newAccount. PhoneOrEmail
            // always goes to PhoneChangeAccount, EmailOnly to EmailChangeAccount, and any other
            // panel type is refused with the channel-account message.
            if (AccountStateManager.Instance.State.View.LoginPlaneType == LoginPlaneType.PhoneOrEmail)
            {
                return await PhoneChangeAccount(newAccount, password, code);
            }

            if (AccountStateManager.Instance.State.View.LoginPlaneType == LoginPlaneType.EmailOnly)
            {
                return await EmailChangeAccount(newAccount, password, code);
            }

            result = (false, Localization.Instance.GetNetLocalization("cloudsave/uid_account_cannot_change_account", "渠道账号不允许修改账户"));
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
            return result;
        }
        /// <summary>
        /// Accepts a national phone number or an email, testing phone first, and reports which one
        /// matched. checkResult is written only on failure, so on success the caller's value is
        /// left as it was; on failure the type returned is Tourist.
        /// </summary>
        public static (bool, LoginType) CheckAccountValid(string str, ref string checkResult)
        {
            if (RegexUtil.IsValidNationalPhoneNumber(str))
            {
                return (true, LoginType.Phone);
            }
            if (RegexUtil.IsEmail(str))
            {
                return (true, LoginType.Email);
            }

            checkResult = Localization.Instance.GetNetLocalization("cloudsave/account_invalid", "账号格式不正确");
            return (false, LoginType.Tourist);
        }
        /// <summary>
        /// Login-time password check. Null, empty or all-whitespace input fails with the blank
        /// message; otherwise the length must be 6 to 32 inclusive. Example: 'abc12' (5 characters)
        /// gets pass_short, 'abcdef' (6) passes, and a 33-character string gets pass_long.
        /// </summary>
        public static bool CheckLoginPasswordValid(string str, ref string checkResult)
        {
            bool checkSum = true;
            if (string.IsNullOrWhiteSpace(str))
            {
                checkSum = false;
                checkResult = Localization.Instance.GetNetLocalization("cloudsave/password_cannot_contain_blank", "密码格式错误，请确保密码中不含空格");
            }
            else if (str.Length < 6)
            {
                checkSum = false;
                checkResult = Localization.Instance.GetNetLocalization("cloudsave/pass_short", "密码长度过短，至少需要6位");
            }
            else if (str.Length > 32)
            {
                checkSum = false;
                checkResult = Localization.Instance.GetNetLocalization("cloudsave/pass_long", "密码长度过长，不能超过32位");
            }

            return checkSum;
        }

        /// <summary>
        /// 通过邮箱改变账号(仅仅只管接口返回值)接口，不会处理账号数据，需要使用返回值继续手动处理
        /// </summary>
        /// <param name="newAccount">新邮箱账号</param>
        /// <param name="password">密码</param>
        /// <param name="code">邮箱验证码</param>
        /// <returns></returns>
        public static async Task<(bool, string)> EmailChangeAccount(string newAccount, string password, string code)
        {
            (bool, string) result = (false, string.Empty);

            (bool, string) expResult = default;
            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // An empty input, the current email and a non-email all return the same
            // email_already_in_use text.
            if (newAccount.Length == 0 || newAccount == AccountStateManager.Instance.State.User.Email || !RegexUtil.IsEmail(newAccount))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/email_already_in_use", "邮箱已被使用"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            // Codes for an email change use the same six-digit rule and message as SMS codes.
            if (!RegexUtil.IsSixNumber(code))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/input_six_number_smscode", "请输入您收到的六位数字验证码"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            if (string.IsNullOrEmpty(password))
            {
                result = (false, Localization.Instance.GetNetLocalization("Err/Passwd_format_err", "密码不能为空"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            string errMsg = string.Empty;
            // Any email that passed IsEmail above also passes CheckAccountValid. If it failed, the
            // account_invalid text would be returned without ShowMsg, unlike the earlier checks.
            bool accountResult = CheckAccountValid(newAccount, ref errMsg).Item1;

            if (!accountResult)
            {
                return (false, errMsg);
            }

            // The password is sent with the new account and code. The response is only reported;
            // no account data in state is updated here.
            result = await BaseChangeAccount(newAccount, password, code, TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            return finalResult;
        }

        /// <summary>
        /// 通过手机改变账号(仅仅只管接口返回值)接口，不会处理账号数据，需要使用返回值继续手动处理
        /// </summary>
        /// <param name="newAccount">新手机账号</param>
        /// <param name="password">密码</param>
        /// <param name="code">手机验证码</param>
        /// <returns></returns>
        public static async Task<(bool, string)> PhoneChangeAccount(string newAccount, string password, string code)
        {
            (bool, string) expResult = default;
            (bool, string) result;
            result = (false, string.Empty);

            #region phone参数验证
            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // Empty or non-national numbers get phone_format_invalid. The current phone, checked
            // next, gets its own change_phonenumber_different text.
            if ((newAccount.Length == 0) || !RegexUtil.IsValidNationalPhoneNumber(newAccount))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/phone_format_invalid", "手机号格式不正确，请输入正确的手机号格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            if (newAccount == AccountStateManager.Instance.State.User.Phone)
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/change_phonenumber_different", "请修改不同的手机号"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            if (!RegexUtil.IsSixNumber(code))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/input_six_number_smscode", "请输入您收到的六位数字验证码"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            if(string.IsNullOrEmpty(password))
            {
                result = (false, Localization.Instance.GetNetLocalization("Err/Passwd_format_err", "密码不能为空"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            string errMsg = string.Empty;
            // Always true after the national-phone test above, since CheckAccountValid tests that
            // pattern first.
            bool phoneResult = CheckAccountValid(newAccount, ref errMsg).Item1;

            if (!phoneResult)
            {
                return (false, errMsg);
            }

            result = await BaseChangeAccount(newAccount, password, code, TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            #endregion
            return finalResult;
        }


        /// <summary>
        /// 校验短信验证码是否正确
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <param name="smsCode"></param>
        /// <returns></returns>
        public static async Task<(bool, string)> VerifySmsCode(string phoneNumber, string smsCode)
        {
            (bool, string) expResult = default;
            (bool, string) result;
            result = (false, string.Empty);

            #region phone参数验证        
            // Checks run in this order: phone format, six-digit code, then the frequency gate on
            // VERIFYSMSCODETAG. Only after these is the agent asked to verify.
            if (!RegexUtil.IsValidNationalPhoneNumber(phoneNumber))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/phone_format_invalid", "手机号格式不正确，请输入正确的手机号格式"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }
            if (!RegexUtil.IsSixNumber(smsCode))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/input_six_number_smscode", "请输入您收到的六位数字验证码"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            if (!RegexUtil.IsSixNumber(smsCode))
            {
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/input_six_number_smscode", "请输入您收到的六位数字验证码"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            (bool isFrequentClick, float maxFreezeTime) = FrequentCheckUtil.CheckFrequent(VERIFYSMSCODETAG);
            // A throttled verify shows the freeze window under ShowLoadingCloudSaveParent and the
            // operate_too_ofen message, and makes no service call.
            if (isFrequentClick == true)
            {
                CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, maxFreezeTime);
                result = (false, Localization.Instance.GetNetLocalization("cloudsave/operate_too_ofen", "操作频繁，请稍后重试"));
                CommonUiUtil.ShowMsg(ShowLoadingTransformParent, result.Item2, 4);
                return result;
            }

            void TempExp(Exception ex)
            {
                expResult = (false, expFunc(ex));
            }

            // No loading window surrounds this call, unlike the send and reset paths; the
            // expResult test below then picks the exception text if TempExp ran.
            result = await _agent.VerifySmsCode(phoneNumber, smsCode, TempExp);
            (bool, string) finalResult = !expResult.Item1 && expResult.Item2 == null ? result : expResult;
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, finalResult.Item2, 4);
            #endregion
            return finalResult;
        }
    }
}
