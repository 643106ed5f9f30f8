/*
 * Runs password-based account flows through the UserAuth and UserProfile clients of
 * AccountStateManager.Instance: login, registration by email or phone, verification codes, phone
 * binding, password reset and account change. Each operation builds its request arguments and
 * turns the async call into a UniRx observable. ObserveOnMainThread moves it to the Unity main
 * thread, and the outcome becomes a (bool, string) pair of success flag and localized message.
 * Where two Catch handlers are chained, server errors carrying an ErrorResponse are mapped by code
 * first, and any other exception gets a generic message. Login and registration also write shared
 * state and cache and raise login or sign-up events, and BaseRegister picks the phone or email
 * registration from the detected account type.
 */
using BraroNia.Services.Core.Errors;
using BraroNia.Services.Core.Libs;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core;
using BraroNia.Services.UserAuthService;
using UniRx;
using UnityEngine;
using System;
using System.Threading.Tasks;
using BraroNia.Services.Accounts.Sdk;
using CoreKit.Config;

namespace BraroNia.Services.Accounts.Sdk
{
    public class PasswordAuthService
    {
        const bool CheckSaveMacAfterPureLogin = true;
        const bool FetchNetGameDataAfterCheckSaveMac = true;
        const bool EmailPhoneAccount_AutoUnbindMacAfterCheckSaveMac = true;

        /// <summary>
        /// Parent passed to ShowDialogWindow for the confirmation dialog RegisterByEmail shows
        /// after the request succeeds.
        /// </summary>
        public object ShowLoadingTransformParent { get; set; }
        /// <summary>
        /// Parent passed to ShowDialogWindow for the result dialogs of phone binding, both password
        /// resets and account change.
        /// </summary>
        public object ShowLoadingCloudSaveParent { get; set; }

        /// <summary>
        /// Each new instance re-applies throttle settings for five tags through FrequentCheckUtil.
        /// Registration, login, forgot-password and SMS verification share identical arguments,
        /// while the SMS-send tag gets its own values; what each argument controls is defined by
        /// FrequentCheckUtil.
        /// </summary>
        public PasswordAuthService()
        {
            FrequentCheckUtil.FreshFreezeTime("RegisteTag", 5f, 0.1f, 5000, 2, 6);
            FrequentCheckUtil.FreshFreezeTime("LoginTag", 5f, 0.1f, 5000, 2, 6);
            FrequentCheckUtil.FreshFreezeTime("ClickForgetPasswordTag", 5f, 0.1f, 5000, 2, 6);
            FrequentCheckUtil.FreshFreezeTime("SendSmsCodeTag", 60, 0f, 60 * 1000, 1, 6);
            FrequentCheckUtil.FreshFreezeTime("VerifySMSCodeTag", 5f, 0.1f, 5000, 2, 6);
        }

        /// <summary>
        /// Logs in with the account type detected from the untrimmed account string and returns the
        /// pair built by ShowUINotification from the final result. activeCall decides whether
        /// OnLoginResultAction events are raised: with false, success and failure only update state
        /// and cache and flow back to the caller.
        /// </summary>
        internal async Task<(bool, string)> BaseLogin(string account, string password,
        	Action<Exception> exp = null,bool activeCall = false)
        {
            var accountType = AccountStateManager.Instance.MatchAccountTypeByAccount(account);

            // The server receives trimmed credentials. The success branch below caches the account
            // and password exactly as passed in, so the cached values can differ from what was
            // sent, for example by surrounding spaces.
            var result = await AccountStateManager.Instance.Client.UserAuth.LoginByPassword(accountType, account.Trim(), password.Trim()).AsObservable().ObserveOnMainThread()
            .AndThen(r =>
            {
                AccountStateManager.Instance.State.View.LastLoginAccount = account;
                AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount = account;
                AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword = password;
                // With activeCall set, the success event is either raised at once or, when the
                // phone prompt below applies, delayed until the user answers the dialog.
                if (activeCall)
                {
                    //  邮箱账号登录成功后，绑定手机信息完善必填手机号流程
                    if (AccountStateManager.Instance.State.Session.LoginBy == UniversalSdkType.UsernamePassword
                    && AccountStateManager.Instance.Config.Distro.Profiles.Phone.Required
                    && string.IsNullOrEmpty(AccountStateManager.Instance.State.User.Phone))
                    {
                        // Both dialog buttons end in the same success event. Agree first opens the
                        // bind-phone view and reports only when that view's callback fires, while
                        // the other button reports at once. The login itself has already
                        // succeeded, so neither path turns it into a failure.
                        CommonUiUtil.ShowDialogWindow<object>(AccountSdkController.ShowLoadingTransformParent,
                        Localization.Instance.GetNetLocalization("cloudsave/I_mul_tip6", "警告"),
                        Localization.Instance.GetNetLocalization("cloudsave/guide_bind", "请在30天内绑定实际使用的手机号，若超期未绑定导致账号无法登录，请玩家自行负责"),
                        () => CloudSaveUiUtil.OnOpenBindPhoneViewAction(() =>
                        {
                            AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(new AccountSuccessResult(accountType, false)));
                        }),
                        () => AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(new AccountSuccessResult(accountType, false))),
                        CommonUiUtil.DialogOption.Both);
                    }
                    else
                    {
                        AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(new AccountSuccessResult(accountType, false)));
                    }
                }
                // Passes the session state through unchanged as a success result, so
                // ShowUINotification sees the same value the client returned.
                return UniRx.Observable.Return<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>>(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Ok(r));
            }
            ).OrElse(r =>
            {
                // Only an Unauthenticated error clears the cached credentials; other failures,
                // such as a network error, leave them in place. The IsNullOrEmpty checks skip the
                // write when a value is already empty.
                if (r.Error == AccountSdk.LoginErrorCode.Unauthenticated)
                {
                    if (!string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount))
                    {
                        AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount = "";
                    }
                    if (!string.IsNullOrEmpty(AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword))
                    {
                        AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword = "";
                    }
                }
                if (activeCall)
                {
                    // Details may arrive null, so it is created before the account is attached.
                    // The failure event can then name the account the attempt was made with.
                    r.Details ??= new();
                    r.Details["account"] = account;
                    // The numeric login error code is copied into AccountFailResult, and the
                    // description, exception and details are copied over from the SDK failure.
                    AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>
                    {
                        Error = new AccountFailResult(accountType, false, (int)r.Error, r.Description, "0", string.Empty),
                        Exception = r.Exception,
                        Description = r.Description,
                        Details = r.Details
                    }));
                }
                // The failure is handed on as an Err result rather than thrown, so
                // ShowUINotification also handles the failure case.
                return UniRx.Observable.Return<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>>(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Err(r));
            });

            return result.ShowUINotification(account);
        }

        #region Email or Phone Register

        /// <summary>
        /// Clears the session through AccountStateManager and reports success with a localized
        /// message. No failure branch exists, so the flag is always true. BaseChangeAccount and
        /// EmailAccountBindPhone call it from dialog callbacks.
        /// </summary>
        public (bool, string) Logout()
        {
            LogHelper.Instance.Log("LogOut start");
            AccountStateManager.Instance.Logout();
            (bool, string) result = (true, Localization.Instance.GetNetLocalization("cloudsave/logout_success", "退出登录成功"));
            LogHelper.Instance.Log($"Logout end {result}");
            return result;
        }

        /// <summary>
        /// Sets Status to Registing before the request. The returned pair holds either true with
        /// the confirmation text or false with a localized error.
        /// </summary>
        internal async Task<(bool, string)> RegisterByEmail(string email, string password, Action<Exception> exp)
        {
            AccountStateManager.Instance.State.Status = LoginStatus.Registing;
            var args = new RegisterByEmailArgs()
            {
                Email = email,
                Password = password
            };
            // Await takes the result from the UniRx pipeline. Do runs its side effects before
            // Select builds the pair, and an exception thrown in either falls through to the Catch
            // handlers below.
            return await AccountStateManager.Instance.Client.UserAuth.RegisterByEmailAsync(args).ToObservable().ObserveOnMainThread()
                .Do((_) =>
                {
                    // The new user is recorded in the cache, and PlayerPrefs.Save flushes it to
                    // disk at once rather than waiting for Unity's own save point.
                    BraroNia.Services.Accounts.Utils.Cache.SaveNewUser(AccountStateManager.Instance.Core.Cache, email);
                    PlayerPrefs.Save();
                    AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(
                            new AccountSuccessResult(UniversalSdkType.UsernamePassword)));
                    // After success the status goes back to UnLogin, because the confirmation link
                    // sent by email must still be used.
                    AccountStateManager.Instance.State.Status = LoginStatus.UnLogin;
                })
                .Select((_) =>
                {
                    var confirmTitle = Localization.Instance.GetNetLocalization("cloudsave/msg", "通知");
                    var confirmContent = string.Format(Localization.Instance.GetNetLocalization("cloudsave/confirm_email_registe", "验证邮件已发送到邮箱：{0}，请在1h内点击邮件中的链接完成注册"), email);
                    // The dialog's single button opens the web mail page that EmailUtil derives
                    // from the address, so the user can reach the confirmation link.
                    CommonUiUtil.ShowDialogWindow<object>(ShowLoadingTransformParent, confirmTitle, confirmContent, () => CommonUiUtil.OpenUlr(EmailUtil.GetEmailMainUrl(email)), null, CommonUiUtil.DialogOption.OnlyAgreeBtn);
                    return ((true, confirmContent));
                })
                .Catch((ApiException<ErrorResponse> ex) =>
                {
                    Debug.LogError(ex);
                    string msg = null;
                    // The raw error code is cast to RegisterErrorCode for the message only. The
                    // failure event keeps the original integer and server message, and any code
                    // without a case gets the generic registration-failed text.
                    switch ((RegisterErrorCode)ex.Result.Error)
                    {
                        case RegisterErrorCode.UserAlreadyExists:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/email_registed", "该账号已经被注册了");
                            break;
                        case RegisterErrorCode.UnExpectError:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/server_error", "无法连接到服务器，请稍后重试");
                            break;
                        default:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/reg_fail", "注册失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error);
                            break;
                    }
                    AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                        new Failure<AccountFailResult>
                        {
                            Error = new AccountFailResult(UniversalSdkType.UsernamePassword, false, ex.Result.Error, ex.Result.Msg),
                            Exception = ex
                        }
                        ));
                    return UniRx.Observable.Return((false, msg));
                })
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                        new Failure<AccountFailResult>
                        {
                            Error = new AccountFailResult(UniversalSdkType.UsernamePassword, false, 0, string.Empty),
                            Exception = ex
                        }
                        ));
                    return UniRx.Observable.Return((false, Localization.Instance.GetNetLocalization("cloudsave/reg_fail", "注册失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
                });
        }

        /// <summary>
        /// Registers by phone, with the verification code sent earlier by SendSmsCode. Status goes
        /// from Registing to RegisteSuccess on success.
        /// </summary>
        internal async Task<(bool, string)> RegisterByPhone(string phone, string code, string password, Action<Exception> exp)
        {
            AccountStateManager.Instance.State.Status = LoginStatus.Registing;
            var args = new RegisterByPhoneArgs
            {
                Phone = phone,
                Password = password,
                Verification_code = code
            };
            return await AccountStateManager.Instance.Client.UserAuth.RegisterByPhoneAsync(args).ToObservable().ObserveOnMainThread()
                .Do((reply) =>
                {
                    LogHelper.Instance.Log("Regeiste result true");
                    // Unlike the email path, the cached identity comes from the server reply's
                    // phone. The null-conditional chain passes null to SaveNewUser when the reply
                    // or its user is missing.
                    BraroNia.Services.Accounts.Utils.Cache.SaveNewUser(AccountStateManager.Instance.Core.Cache, reply?.User?.Phone);
                    PlayerPrefs.Save();
                    // The success event is raised with the flag true here, while RegisterByEmail
                    // uses the single-argument constructor.
                    AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(
                            new AccountSuccessResult(UniversalSdkType.Phone, true)));
                    AccountStateManager.Instance.State.Status = LoginStatus.RegisteSuccess;
                })
                .Select((_) => (true, Localization.Instance.GetNetLocalization("cloudsave/reg_success", "注册成功")))
                .Catch((ApiException<ErrorResponse> ex) =>
                {
                    Debug.LogError(ex);
                    string msg = null;
                    switch ((RegisterErrorCode)ex.Result.Error)
                    {
                        // InvalidArgument is shown as a wrong verification code. Its fallback text
                        // is empty, so the message depends on the localization table holding this
                        // key.
                        case RegisterErrorCode.InvalidArgument:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/verify_sms_fail_retry", "");
                            break;
                        case RegisterErrorCode.UserAlreadyExists:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/email_registed", "该账号已经被注册了");
                            break;
                        case RegisterErrorCode.UnExpectError:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/server_error", "无法连接到服务器，请稍后重试");
                            break;
                        default:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/reg_fail", "注册失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error);
                            break;
                    }
                    AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                        new Failure<AccountFailResult>
                        {
                            Error = new AccountFailResult(UniversalSdkType.Phone, false, ex.Result.Error, ex.Result.Msg),
                            Exception = ex
                        }
                        ));
                    return UniRx.Observable.Return((false, msg));
                })
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    AccountStateManager.Instance.Events.OnSignUpResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>
                    {
                        Error = new AccountFailResult(UniversalSdkType.Phone),
                        Exception = ex
                    }
                    ));
                    return UniRx.Observable.Return((false, Localization.Instance.GetNetLocalization("cloudsave/reg_fail", "注册失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
                });
        }

        /// <summary>
        /// Chooses the registration flow by account type, which MatchAccountTypeByAccount detects
        /// from the string. The exp callback is handed on to the chosen method.
        /// </summary>
        internal async Task<(bool, string)> BaseRegister(string account, string code, string password, Action<Exception> exp)
        {
            LogHelper.Instance.Log($"Regeiste  {account}");

            var type = AccountStateManager.Instance.MatchAccountTypeByAccount(account);
            // The type is rejected only when it is not an accepted login type and the
            // configuration is not OAuth-only. For example, a phone number under a config that
            // neither accepts phone login nor is OAuth-only gets the unsupported message, but the
            // same number under an OAuth-only config goes on to RegisterByPhone.
            if (!AccountStateManager.Instance.AcceptLoginType(type) && !AccountStateManager.Instance.OnlyLoginByOAuth())
            {
                return (false, Localization.Instance.GetNetLocalization("cloudsave/config_not_support_registeType", "当前配置不支持此账号类型进行注册"));
            }

            switch(type)
            {
                case UniversalSdkType.Phone:
                    return await RegisterByPhone(account, code, password, exp);
                case UniversalSdkType.UsernamePassword:
                    return await RegisterByEmail(account, password, exp);
            }
            // Any type other than Phone or UsernamePassword ends here with an empty message and no
            // sign-up event.
            return (false, string.Empty);
        }

        /// <summary>
        /// Asks the server to send a phone verification code. Any failure, server error or
        /// otherwise, returns only the generic unknown-error text. Callers can throttle with the
        /// SendSmsCodeTag configured in the constructor.
        /// </summary>
        public async Task<(bool, string)> SendSmsCode(string phoneNumber, Action<Exception> exp)
        {
            LogHelper.Instance.Log("SendSMSCode start");
            return await AccountStateManager.Instance.Client.UserAuth.SendVerificationCodeAsync(
                new() { Type = VerificationKind.Phone, Account = phoneNumber }
            ).ToObservable().ObserveOnMainThread()
            .Do(_ => LogHelper.Instance.Log("SendSMSCode end true"))
                .Select(_ => (true, Localization.Instance.GetNetLocalization("cloudsave/send_sms_succes", "验证码已发送")))
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    return UniRx.Observable.Return((false, Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
                });
        }

        /// <summary>
        /// Same request as SendSmsCode with VerificationKind.Email. On success it reuses the
        /// SMS-sent localization key, so both channels show the same text.
        /// </summary>
        public async Task<(bool, string)> SendEmailVerificationCode(string email, Action<Exception> exp)
        {
            LogHelper.Instance.Log("SendSMSCode start");
            return await AccountStateManager.Instance.Client.UserAuth.SendVerificationCodeAsync(
                new() { Type = VerificationKind.Email, Account = email }
            ).ToObservable().ObserveOnMainThread()
                .Do((_) => LogHelper.Instance.Log("SendEmailVerificationCode end true"))
                .Select((_) => (true, Localization.Instance.GetNetLocalization("cloudsave/send_sms_succes", "验证码已发送")))
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    return UniRx.Observable.Return((false, Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
                });
        }
        #endregion

        /// <summary>
        /// Binds a phone to the logged-in account, checked with the account password and a
        /// verification code. It fails early with the not-logged-in message when there is no
        /// session, and no request is sent.
        /// </summary>
        public async Task<(bool, string)> EmailAccountBindPhone(string phone, string password, string code, bool autoLogout, bool showDialog, Action<Exception> exp)
        {
            LogHelper.Instance.Log("EmailAccountBindPhone");
            if (!AccountStateManager.Instance.HasLoggedIn)
            {
                return (false, Localization.Instance.GetNetLocalization("cloudsave/not_login", "您尚未登录，请先登录"));
            }

            // Only Phone is set in UpdateInput, so only that field is submitted for change.
            // DoubleCheck carries the password and code the server checks before applying it.
            return await AccountStateManager.Instance.Client.UserProfile.UpdatePasswordAuthInfoAsync(
                new EditUserProfileArgs()
                {
                    UpdateInput = new PasswordAuthUpdateInput
                    {
                        Phone = phone,
                    },
                    DoubleCheck = new DoubleCheckOption
                    {
                        Password = password, VerificationCode = code
                    }
                })
                .ToObservable().ObserveOnMainThread()
                .Select((reply) =>
                {
                    LogHelper.Instance.Log("EmailAccountBindPhone result true");
                    // The local user state takes the phone from the server reply, not the
                    // argument, so it matches what the server stored.
                    AccountStateManager.Instance.State.User.Phone = reply.User.Phone;
                    var confirmContent = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_success", "手机号绑定成功");
                    var confirmTitle = Localization.Instance.GetNetLocalization("cloudsave/msg", "通知");
                    // autoLogout only acts through the dialog's agree button. With showDialog
                    // false no dialog appears and the session is kept even if autoLogout is true.
                    if (showDialog)
                        CommonUiUtil.ShowDialogWindow<object>(ShowLoadingCloudSaveParent, confirmTitle, confirmContent, () => { if (autoLogout) Logout(); }, null, CommonUiUtil.DialogOption.OnlyAgreeBtn);
                    return (true, confirmContent);
                })
                .Catch((ApiException<ErrorResponse> ex) =>
                {
                    LogHelper.Instance.Log("EmailAccountBindPhone result false");
                    string msg;
                    // Each UpdatePasswordAuthInfoErrorKind maps to its own message, most of them
                    // prefixed with the bind-failed text. ValidateFailedAlreadySet reuses the
                    // phone-in-use key, and unlisted kinds get the generic error.
                    switch ((UpdatePasswordAuthInfoErrorKind)ex.Result.Error)
                    {
                        case UpdatePasswordAuthInfoErrorKind.ValidateFailedAccountAlreadyTaken:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/phone_already_in_use", "该手机号被占用，请更换手机号");
                            break;
                        case UpdatePasswordAuthInfoErrorKind.VerificationCodeNotValid:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/verify_sms_fail_retry", "验证码错误，请重新获取验证码");
                            break;
                        case UpdatePasswordAuthInfoErrorKind.MissingPassword:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetNetLocalization("cloudsave/password_required", "缺少密码");
                            break;
                        case UpdatePasswordAuthInfoErrorKind.MissingVerificationCode:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetNetLocalization("cloudsave/sms_code_required", "缺少验证码");
                            break;
                        case UpdatePasswordAuthInfoErrorKind.InvalidAccountType:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetNetLocalization("cloudsave/invalid_account_type", "无效的账号类型");
                            break;
                        case UpdatePasswordAuthInfoErrorKind.ValidateFailedPasswordNotCorrect:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetNetLocalization("cloudsave/password_err", "账号或密码错误");
                            break;
                        case UpdatePasswordAuthInfoErrorKind.ValidateFailedEmailAlreadyValidated:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetNetLocalization("cloudsave/email_already_in_use", "该邮箱账户已被绑定");
                            break;
                        case UpdatePasswordAuthInfoErrorKind.ValidateFailedAlreadySet:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetNetLocalization("cloudsave/phone_already_in_use", "该手机号被占用,请更换手机号");
                            break;
                        default:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error);
                            break;
                    }
                    return UniRx.Observable.Return((false, msg));
                })
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    return UniRx.Observable.Return((false, Localization.Instance.GetNetLocalization("cloudsave/bind_phone_fail", "绑定手机号失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
                });
        }

        /// <summary>
        /// Starts a password reset for an email account. No login is needed, and success shows a
        /// dialog that opens the user's web mail so the change can be confirmed there.
        /// </summary>
        internal async Task<(bool, string)> ResetPasswordByEmail(string account, string newPassword, Action<Exception> exp)
        {
            return await AccountStateManager.Instance.Client.UserAuth.ResetPasswordByEmailAsync(
                new ResetPasswordByEmailArgs()
                {
                    Email = account,
                    Password = newPassword,
                }
            ).ToObservable().ObserveOnMainThread()
                .Select((_) =>
                {
                    var confirmContent = Localization.Instance.GetNetLocalization("cloudsave/email_sent", "已发送邮件到绑定的邮箱，请在邮箱中确认修改操作");
                    var confirmTitle = Localization.Instance.GetNetLocalization("cloudsave/msg", "通知");
                    CommonUiUtil.ShowDialogWindow<object>(ShowLoadingCloudSaveParent, confirmTitle, confirmContent, () => CommonUiUtil.OpenUlr(EmailUtil.GetEmailMainUrl(account)), null, CommonUiUtil.DialogOption.OnlyAgreeBtn);
                    return (true, confirmContent);
                })
                .Catch((ApiException<ErrorResponse> ex) =>
                {
                    Debug.LogError(ex);
                    string msg;
                    // UserNotExists and InvalidArgument get specific texts; InvalidArgument is
                    // shown as mail that cannot be delivered to the address. Every other code gets
                    // the generic reset-failed message.
                    switch ((ResetPasswordErrCode)ex.Result.Error)
                    {
                        case ResetPasswordErrCode.UserNotExists:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/account_not_registe_try_after_registe", "该账号未注册，请注册后重试");
                            break;
                        case ResetPasswordErrCode.InvalidArgument:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/email_sent_fail_unreachable", "重置密码失败：系统邮件无法送达到该邮箱，请联系客服人员");
                            break;
                        default:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/change_password_fail", "重置密码失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error);
                            break;
                    }
                    return UniRx.Observable.Return((false, msg));
                })
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    return UniRx.Observable.Return((false, Localization.Instance.GetNetLocalization("cloudsave/change_password_fail", "重置密码失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
                });
        }

        /// <summary>
        /// Resets a phone account's password using the SMS code. Success shows an information
        /// dialog with no button action and returns the success text.
        /// </summary>
        internal async Task<(bool, string)> ResetPasswordByPhone(string account, string newPassword, string smsCode, Action<Exception> exp)
        {
            LogHelper.Instance.Log("BaseChangePassword");
            return await AccountStateManager.Instance.Client.UserAuth.ResetPasswordByPhoneAsync(
                new ResetPasswordByPhoneArgs()
                {
                    Phone = account,
                    Password = newPassword,
                    Code = smsCode
                }
            ).ToObservable().ObserveOnMainThread()
                .Select(_ =>
                {
                    LogHelper.Instance.Log("BaseChangePassword result true");
                    var confirmContent = Localization.Instance.GetNetLocalization("cloudsave/change_password_success", "密码修改成功");
                    CommonUiUtil.ShowDialogWindow<object>(ShowLoadingCloudSaveParent, Localization.Instance.GetNetLocalization("cloudsave/msg", "通知"), confirmContent, null, null, CommonUiUtil.DialogOption.OnlyAgreeBtn);
                    return (true, confirmContent);
                })
                .Catch((ApiException<ErrorResponse> ex) =>
                {
                    LogHelper.Instance.Log("BaseChangePassword result false");
                    Debug.LogError(ex);
                    string msg;
                    // Unauthenticated is shown as a wrong verification code, separate from
                    // InvalidArgument's general phone-reset failure and from an unregistered
                    // account.
                    switch ((ResetPasswordErrCode)ex.Result.Error)
                    {
                        case ResetPasswordErrCode.InvalidArgument:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/phone_account_change_password_fail", "手机重置密码失败");
                            break;
                        case ResetPasswordErrCode.Unauthenticated:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/change_password_fail_smsCode_invalid", "重置密码失败：验证码错误");
                            break;
                        case ResetPasswordErrCode.UserNotExists:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/account_not_registe_try_after_registe", "该账号未注册，请注册后重试");
                            break;
                        default:
                            msg = Localization.Instance.GetNetLocalization("cloudsave/change_password_fail", "重置密码失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error);
                            break;
                    }
                    return UniRx.Observable.Return((false, msg));
                })
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    return UniRx.Observable.Return((false, Localization.Instance.GetNetLocalization("cloudsave/change_password_fail", "重置密码失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
                });
        }

        /// <summary>
        /// Replaces the logged-in account's phone or email after checking the password and
        /// verification code. It needs a session and returns the not-logged-in message without a
        /// request otherwise.
        /// </summary>
        internal async Task<(bool, string)> BaseChangeAccount(string newAccount, string password, string code, Action<Exception> exp)
        {
            LogHelper.Instance.Log("BaseChangeAccount");
            if (!AccountStateManager.Instance.HasLoggedIn)
            {
                return (false, Localization.Instance.GetNetLocalization("cloudsave/not_login", "您尚未登录，请先登录"));
            }
            var args = new EditUserProfileArgs()
            {
                UpdateInput = new PasswordAuthUpdateInput(),
                DoubleCheck = new DoubleCheckOption
                {
                    Password = password,
                    VerificationCode = code
                }
            };
            // The new account's detected type decides which field is filled. For any type other
            // than Phone or UsernamePassword, both fields stay unset and an empty update is sent.
            var accountType = AccountStateManager.Instance.MatchAccountTypeByAccount(newAccount);
            switch (accountType)
            {
                case UniversalSdkType.Phone:
                    args.UpdateInput.Phone = newAccount;
                    break;
                case UniversalSdkType.UsernamePassword:
                    args.UpdateInput.Email = newAccount;
                    break;
            }
            return await AccountStateManager.Instance.Client.UserProfile.UpdatePasswordAuthInfoAsync(args)
            .ToObservable().ObserveOnMainThread()
            .Select(reply =>
            {
                var confirmTitle = Localization.Instance.GetNetLocalization("cloudsave/msg", "通知");
                var confirmContent = Localization.Instance.GetNetLocalization("cloudsave/change_account_success", "账户修改成功");
                // The dialog's agree button logs out, so the user has to sign in again with the
                // changed account.
                void CallBack()
                {
                    Logout();
                }
                CommonUiUtil.ShowDialogWindow<object>(ShowLoadingCloudSaveParent, confirmTitle, confirmContent,
                CallBack, null, CommonUiUtil.DialogOption.OnlyAgreeBtn);
                return (true, confirmContent);
            })
            .Catch((ApiException<ErrorResponse> ex) =>
            {
                // msg starts empty because the nested switch has no default. An
                // AccountAlreadyTaken error for a type other than Phone or UsernamePassword
                // returns false with an empty message.
                string msg = string.Empty;
                switch ((UpdatePasswordAuthInfoErrorKind)ex.Result.Error)
                {
                    // The taken-account message follows the type of the new account: the phone
                    // text for a number, the email text for an address.
                    case UpdatePasswordAuthInfoErrorKind.ValidateFailedAccountAlreadyTaken:
                        switch (accountType)
                        {
                            case UniversalSdkType.Phone: msg = Localization.Instance.GetNetLocalization("cloudsave/phone_already_in_use", "该手机号被占用，请更换手机号"); break;
                            case UniversalSdkType.UsernamePassword: msg = Localization.Instance.GetNetLocalization("cloudsave/email_already_in_use", "该邮箱被占用，请更换邮箱"); break;
                        }
                        break;

                    case UpdatePasswordAuthInfoErrorKind.VerificationCodeNotValid:
                        msg = Localization.Instance.GetNetLocalization("cloudsave/verify_sms_fail_retry", "验证码错误，请重新获取验证码");
                        break;
                    case UpdatePasswordAuthInfoErrorKind.ValidateFailedPasswordNotCorrect:
                        msg = Localization.Instance.GetNetLocalization("Err/Passwd_err", "密码错误");
                        break;
                    default:
                        msg = Localization.Instance.GetNetLocalization("cloudsave/change_account_fail", "修改账户失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error);
                        break;
                }
                return UniRx.Observable.Return((false, msg));
            })
            .Catch((Exception ex) =>
            {
                Debug.LogError(ex);
                return UniRx.Observable.Return((false, Localization.Instance.GetNetLocalization("cloudsave/change_account_fail", "修改账户失败") + ":" + Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error)));
            });
        }

        //validateSmsCode
        public async Task<(bool, string)> VerifySmsCode(string phone, string code, Action<Exception> exp)
        {

            LogHelper.Instance.Log($"VerifySmsCode {phone}");

            // Only the account and code are sent; no VerificationKind is set, unlike the send
            // requests above.
            return await AccountStateManager.Instance.Client.UserAuth.ValidateVerificationCodeAsync(
                new()
                {
                    Account = phone,
                    Code = code,
                } 
                ).ToObservable().ObserveOnMainThread()
                .Select((_) => (true, (Localization.Instance.GetNetLocalization("cloudsave/verify_sms_success", "验证成功"))))
                .Catch((Exception ex) =>
                {
                    Debug.LogError(ex);
                    return UniRx.Observable.Return((false, (Localization.Instance.GetNetLocalization("cloudsave/verify_sms_fail_retry", "验证码错误，请重新获取验证码"))));
                });
        }
    }
}
