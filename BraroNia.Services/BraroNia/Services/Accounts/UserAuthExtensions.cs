/*
 * Wraps the user-auth client's login calls in UniRx observables that turn errors into result
 * values. Each login entry point builds its request and passes it to
 * SetupAgentHubUserInfoAndCatchApiException. That method moves the reply to the main thread,
 * records the login in AccountStateManager, sends the user's identity to the agent hub and wraps
 * the state in Ok. Exceptions become Err failures: ToLoginFailure maps server error codes to
 * LoginErrorCode, and HandleBanInfo records ban data on the current user. Password login first
 * chains an account-type check and a network check.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using BraroNia.Services.UserAuthService;
using CoreKit.Config;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace BraroNia.Services.Accounts
{
    public static class UserAuthExtensions
    {
        /// <summary>
        /// Marks the user banned even when details is null. RemainingBanTime comes from the
        /// "timeLeft" entry, or is -1 when that entry is missing. Id is overwritten only when a
        /// "uid" entry exists, and both values go through long.Parse, which throws on text that is
        /// not an integer.
        /// </summary>
        internal static void HandleBanInfo(this User user, Dictionary<string, string> details)
        {
            user.Banned = true;
            if (details != null && details.TryGetValue("timeLeft", out var timeLeftStr))
            {
                user.RemainingBanTime = long.Parse(timeLeftStr);
            }
            else
            {
                user.RemainingBanTime = -1;
            }
            if (details != null && details.TryGetValue("uid", out var uidStr))
            {
                user.Id = long.Parse(uidStr);
            }
        }

        internal static Failure<AccountSdk.LoginErrorCode> ToLoginFailure(this ApiException<ErrorResponse> expectedError)
        {
            // Codes in the first group share their numeric value with a LoginErrorCode member and
            // are cast directly. A few other codes are remapped to named members, and everything
            // else becomes UnExpectError. Example: 10001 stays 10001, 2 becomes UserNotExists, 30
            // and 32 both become NetworkUnavailable, and 7 becomes UnExpectError.
            AccountSdk.LoginErrorCode ToLoginErrorCode(int code)
            {
                switch (code)
                {
                    case 0:
                    case 429:
                    case 10000:
                    case 10001:
                    case 10004:
                    case 10009:
                    case 10010:
                    case 10011:
                    case 10012:
                    case 10013:
                    case 10016:
                    case 10017:
                    case 10018:
                    case 100015:
                        return (AccountSdk.LoginErrorCode)code;
                    case 1:
                        return AccountSdk.LoginErrorCode.InvalidArgument;
                    case 2:
                        return AccountSdk.LoginErrorCode.UserNotExists;
                    case 100:
                        return AccountSdk.LoginErrorCode.InternalError;
                    case 4:
                        return AccountSdk.LoginErrorCode.ServiceUnavailable;
                    case 31:
                        return AccountSdk.LoginErrorCode.Timeout;
                    case 30:
                    case 32:
                        return AccountSdk.LoginErrorCode.NetworkUnavailable;
                    case 5:
                        return AccountSdk.LoginErrorCode.CloseServices;
                    default:
                        return AccountSdk.LoginErrorCode.UnExpectError;
                }
            }

            var error = ToLoginErrorCode(expectedError.Result.Error);
            // The localized name of the code is the default description; a "localizedDetail" entry
            // in the server's error details replaces it, even when that entry is empty.
            var description = error.Localize();
            if (expectedError.Result.Errordetails is not null &&
                expectedError.Result.Errordetails.TryGetValue("localizedDetail", out var localizedDetail))
            {
                description = localizedDetail;
            }

            // The raw error details, which may be null, are kept so the ban and deactivation
            // handlers can read keys such as "timeLeft", "uid" and "cancelDeactivationToken".
            return new Failure<AccountSdk.LoginErrorCode>
            {
                Error = error,
                Description = description,
                Exception = expectedError,
                Details = expectedError.Result.Errordetails
            };
        }

        /// <summary>
        /// The three Catch handlers are chained. An ApiException&lt;ErrorResponse&gt; is caught by
        /// the first, an HttpRequestException by the second, and any other exception, including one
        /// thrown inside the Select body, by the last. Each handler replaces the error with a
        /// single Err value.
        /// </summary>
        private static IObservable<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>>
            SetupAgentHubUserInfoAndCatchApiException(UniversalSdkType type,
                IObservable<LoginReply> reactiveLoginReply)
        {
            return reactiveLoginReply.ObserveOnMainThread().Select(resp =>
                {
                    Debug.Log($"login success, type: {type}");
                    // Refresh is recorded as DSRefresh. Because type is the captured parameter,
                    // the error logs below also show DSRefresh once this line has run.
                    if (type == UniversalSdkType.Refresh) type = UniversalSdkType.DSRefresh;
                    AccountStateManager.Instance.Login(type, resp);

                    var agent = AccountStateManager.Instance.Core.AgentAdaptor;

                    // The native SDK user supplies the agent hub id, name and extra data only when
                    // it has a non-empty id and the login is not a Package login. Otherwise the
                    // internal numeric user id is used, with an empty name and empty extra data.
                    if (resp.NativeUser is not null && !string.IsNullOrEmpty(resp.NativeUser.Id) &&
                        type != UniversalSdkType.Package)
                    {
                        agent.AgentHub.userInfo.SetUserId(resp.NativeUser.Id);
                        agent.AgentHub.userInfo.SetUserName(resp.NativeUser.Name);
                        agent.AgentHub.Account.callLoginConfirmSuccess(
                            string.IsNullOrEmpty(resp.NativeUser.Extra) ? "" : resp.NativeUser.Extra);
                    }
                    else
                    {
                        agent.AgentHub.userInfo.SetUserId(resp.User.Id.ToString());
                        agent.AgentHub.userInfo.SetUserName("");
                        agent.AgentHub.Account.callLoginConfirmSuccess("");
                    }

                    return Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Ok(AccountStateManager.Instance.State);
                })
                .Catch((ApiException<ErrorResponse> ex) =>
                {
                    var failure = ex.ToLoginFailure();
                    // Ban details are stored on the current user before the failure is returned,
                    // so the state reflects the ban.
                    if (failure.Error == AccountSdk.LoginErrorCode.PlayerHasBeenBanned)
                    {
                        AccountStateManager.Instance.State.User.HandleBanInfo(failure.Details);
                    }

                    Debug.LogError(
                        $"login failed, type: {type}, e: {ex}, message: {ex.Message}, error: {failure.Error.ToString()}, description: {failure.Description}");
                    return Observable.Return(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Err(failure));
                })
                .Catch((HttpRequestException ex) =>
                {
                    // A transport failure is reported as NetworkUnavailable, with no log entry.
                    return Observable.Return(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Err(
                        new Failure<AccountSdk.LoginErrorCode>
                        {
                            Error = AccountSdk.LoginErrorCode.NetworkUnavailable,
                            Description = AccountSdk.LoginErrorCode.NetworkUnavailable.Localize(),
                            Exception = ex
                        }));
                })
                .Catch((Exception e) =>
                {
                    Debug.LogError($"login failed and got unknown exception, type: {type}, e: {e}, message: {e.Message}");
                    Debug.LogException(e);
                    return Observable.Return(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Err(
                        new Failure<AccountSdk.LoginErrorCode>
                        {
                            Error = AccountSdk.LoginErrorCode.UnExpectError,
                            Description = AccountSdk.LoginErrorCode.InternalError.Localize(),
                            Exception = e
                        }));
                });
        }


        /// <summary>
        /// Async void: the logout runs without the caller waiting for it, and any failure is only
        /// logged as a warning.
        /// </summary>
        public static async void RevokeLatestSessionOrDefault(this UserProfileClient user)
        {
            try
            {
                await user.LogoutAsync();
            }
            catch (Exception e)
            {
                Debug.LogWarning($"RevokeLatestSessionOrDefault failed: {e}");
            }
        }

        public static IObservable<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>>
            LoginByPassword(this UserAuthClient user,
                UniversalSdkType type, string account, string password)
        {
            // The account-type check and the network check are chained ahead of the login. The
            // LoginAsync request is created inside the last lambda, so it is sent only when the
            // chain reaches that point.
            return AccountTypeCheck(type).ObserveOnMainThread()
                .AndThen(InternetReachabilityCheck)
                .AndThen(_ =>
                {
                    return SetupAgentHubUserInfoAndCatchApiException(type,
                        user.LoginAsync(new LoginArgs
                        {
                            LoginType = type,
                            Account = account,
                            Password = password
                        }).ToObservable().ObserveOnMainThread());
                });
        }

        public static IObservable<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>>
            LoginByCredential(this UserAuthClient user,
                UniversalSdkType type, string credential)
        {
            // Unlike LoginByPassword, this runs no account-type or network check. LoginAsync is
            // called as soon as this method runs, not when the observable is subscribed.
            return SetupAgentHubUserInfoAndCatchApiException(type,
                user.LoginAsync(new LoginArgs
                {
                    LoginType = type,
                    Credential = credential
                }).ToObservable().ObserveOnMainThread());
        }

        internal static IObservable<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>>
            LoginByPNVS(this UserAuthClient user,
                UniversalSdkType type, string credential)
        {
            // Same flow as LoginByCredential, but the request goes through PNVSLoginAsync.
            return SetupAgentHubUserInfoAndCatchApiException(type,
                user.PNVSLoginAsync(new LoginArgs
                {
                    LoginType = type,
                    Credential = credential
                }).ToObservable().ObserveOnMainThread());
        }

        /// <summary>
        /// The incoming state is ignored; Ok(null) only signals that the check passed and carries
        /// no state.
        /// </summary>
        private static IObservable<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>> InternetReachabilityCheck(
            SdkState state)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return Observable.Return(
                    Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Err(new Failure<AccountSdk.LoginErrorCode>
                    {
                        Error = AccountSdk.LoginErrorCode.NetworkUnavailable,
                        Description = Localization.Instance.GetErrorCodeLocalization(LegacyErrCode.ConnectError)
                    }));
            return Observable.Return(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Ok(null));
        }

        private static IObservable<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>> AccountTypeCheck(
            UniversalSdkType accountType)
        {
            // A type is rejected only when it is not accepted and the manager is not in OAuth-only
            // mode. Example: an accepted type passes; an unaccepted type passes when OAuth-only is
            // on; an unaccepted type with OAuth-only off gets an InvalidArgument failure.
            if (!AccountStateManager.Instance.AcceptLoginType(accountType) &&
                !AccountStateManager.Instance.OnlyLoginByOAuth())
            {
                return Observable.Return(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Err(
                    new Failure<AccountSdk.LoginErrorCode>()
                    {
                        Error = AccountSdk.LoginErrorCode.InvalidArgument,
                        Description = Localization.Instance.GetNetLocalization(
                            "cloudsave/config_not_support_loginType", "暂时不支持此账号类型进行登录")
                    }));
            }

            return Observable.Return(Result<SdkState, Failure<AccountSdk.LoginErrorCode>>.Ok(null));
        }
    }
}
