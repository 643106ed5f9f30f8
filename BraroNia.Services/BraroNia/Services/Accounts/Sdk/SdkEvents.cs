/*
 * A shared hub of static delegates and events that account code raises to notify game and UI code
 * about initialization, login, sign-up, renew, logout, log-off, account changes, binding, privacy,
 * real-name and anti-addiction prompts, and mail claims. It also offers query hooks that return a
 * device id, a data id and a legacy-availability flag from whoever subscribed. Because every
 * delegate is static, any SdkEvents instance, such as the one AccountStateManager holds in Events,
 * reaches the same subscribers. Account-result raisers catch and log a subscriber's exception
 * through Singleton<LogHelper>. The remaining raisers let it propagate to the caller.
 */
using System;
using System.Collections.Generic;
using BraroNia.MailService.V1;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Libs;


namespace BraroNia.Services.Accounts.Sdk
{
    /// <summary>
    /// Every event is static, so subscriptions are shared by all instances and outlive any one
    /// AccountStateManager. Subscribers must unsubscribe themselves.
    /// </summary>
    public class SdkEvents
    {
        /// <summary>
        /// Raisers without try/catch let a subscriber's exception reach the caller.
        /// </summary>
        public static event Action OnInitialized;

        public void Initialized()
        {
            // The null-conditional call reads the delegate once, so an unsubscribe landing between
            // the null check and the call cannot cause a NullReferenceException.
            OnInitialized?.Invoke();
        }

        /// <summary>
        /// This and the other public static Action fields are not events. Any code can invoke them,
        /// and assigning with = replaces every existing subscriber.
        /// </summary>
        public static Action OnMailClaimTopic;

        /// <summary>
        /// Static, so it can be raised without any SdkEvents instance. A throwing subscriber
        /// propagates to the caller.
        /// </summary>
        public static void MailClaimTopic()
        {
            OnMailClaimTopic?.Invoke();
        }

        public static Action<List<ClaimedPlatformGameItems>> OnMailClaim;

        /// <summary>
        /// Passes the caller's list reference to subscribers, so any handler that changes the list
        /// changes it for the caller and for later handlers.
        /// </summary>
        public static void OnMialClaim(List<ClaimedPlatformGameItems> claimedPlatformGameItems)
        {
            OnMailClaim?.Invoke(claimedPlatformGameItems);
        }

        public static Action<string, string> OnBindPhone;

        /// <summary>
        /// The state and extra strings go to subscribers exactly as given. Nothing here checks them
        /// or treats null specially.
        /// </summary>
        public static  void BindPhone(string state, string extra)
        {
            OnBindPhone?.Invoke(state, extra);
        }
        
        public static Action<string, string> OnBindEmail;
        
        public static  void BindEmail(string state, string extra)
        {
            OnBindEmail?.Invoke(state, extra);
        }

        public static Action<string> OnDisAgreePrivacy;
        
        /// <summary>
        /// An instance method raising a static delegate: whichever instance is used, the same
        /// subscribers run.
        /// </summary>
        public void DisAgreePrivacy(string extra)
        {
            OnDisAgreePrivacy?.Invoke(extra);
        }
        
        public static event Action OnShowPrivacyPolicy;

        public void ShowPrivacyPolicy()
        {
            OnShowPrivacyPolicy?.Invoke();
        }

        /// <summary>
        /// With several subscribers only the last one's return value is kept. With none the result
        /// is null.
        /// </summary>
        public static event Func<string> OnGetLocalDeviceId;

        /// <summary>
        ///     当账号服务在进行上报时需要获取
        /// </summary>
        /// <returns></returns>
        public string GetLocalDeviceId()
        {
            return OnGetLocalDeviceId?.Invoke();
        }
        
        public static event Func<string> OnGetLocalDataId;

        /// <summary>
        ///     当账号服务在进行上报时需要获取
        /// </summary>
        /// <returns></returns>
        public string GetLocalDataId()
        {
            // Yields null when no handler is attached, so callers reporting this id must accept a
            // missing value.
            return OnGetLocalDataId?.Invoke();
        }

        public static event Action<IResult<AccountSuccessResult, Failure<AccountFailResult>>> LoginResultAction;

        /// <summary>
        /// A throwing subscriber is logged, not rethrown. Subscribers after it in the invocation
        /// list are not called for that result.
        /// </summary>
        public void OnLoginResultAction(IResult<AccountSuccessResult, Failure<AccountFailResult>> accountEventResult)
        {
            try
            {
                LoginResultAction?.Invoke(accountEventResult);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"CloudSavaLoginResultAction Get Err:{e}");
            }
        }
        
        public static event Action<IResult<AccountSuccessResult, Failure<AccountFailResult>>> LoginResultForRealName;

        public void OnLoginResultForRealName(IResult<AccountSuccessResult, Failure<AccountFailResult>> accountEventResult)
        {
            try
            {
                // Shares the pattern of OnLoginResultAction. It runs only when a caller raises it
                // explicitly, since AccountStateManager's Renew raises only the renew and login
                // result events.
                LoginResultForRealName?.Invoke(accountEventResult);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"LoginResultForRealName Get Err:{e}");
            }
        }
        
        public static event Action<string> ShouldShowRealNameView;

        public void OnShouldShowRealNameView(string extra)
        {
            try
            {
                // The extra string is forwarded untouched. Subscribers decide how to show the view
                // based on it.
                ShouldShowRealNameView?.Invoke(extra);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"ShouldShowRealNameView Get Err:{e}");
            }
        }
        
        public static event Action<string> ShouldCloseRealNameView;

        public void OnShouldCloseRealNameView(string extra)
        {
            try
            {
                ShouldCloseRealNameView?.Invoke(extra);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"ShouldCloseRealNameView Get Err:{e}");
            }
        }
        
        public static event Action<string> ShouldShowAntiAddictionView;

        public void OnShouldShowAntiAddictionView(string extra)
        {
            try
            {
                ShouldShowAntiAddictionView?.Invoke(extra);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"ShouldShowAntiAddictionView Get Err:{e}");
            }
        }
        
        public static event Action<string> ShouldCloseAntiAddictionView;

        public void OnShouldCloseAntiAddictionView(string extra)
        {
            try
            {
                ShouldCloseAntiAddictionView?.Invoke(extra);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"ShouldCloseAntiAddictionView Get Err:{e}");
            }
        }

        public static event Action<bool, LogOffExtra> LogoffAction;

        public void OnLogoffAction(bool success, LogOffExtra extra)
        {
            try
            {
                // The success flag and LogOffExtra are forwarded as given. A throwing handler is
                // logged and stops any later handlers for this call.
                LogoffAction?.Invoke(success, extra);
            }
            catch (Exception ex)
            {
                Singleton<LogHelper>.Instance.LogError($"LogoffAction Get Err:{ex}");
            }
        }

        public static event Action<bool> LogoutAction;

        public void OnLogoutAction(bool success)
        {
            try
            {
                // AccountStateManager.Logout raises this with true only after clearing the user,
                // session, token and cached state. Handlers therefore already see a logged-out
                // State.
                LogoutAction?.Invoke(success);
            }
            catch (Exception ex)
            {
                Singleton<LogHelper>.Instance.LogError($"LogOutAction Get Err:{ex}");
            }
        }

        public static event Action<IResult<AccountSuccessResult, Failure<AccountFailResult>>> SignUpResultAction;

        public void OnSignUpResultAction(IResult<AccountSuccessResult, Failure<AccountFailResult>> accountEventResult)
        {
            try
            {
                // Any failure inside a sign-up handler is logged here and never reaches the code
                // that reported the sign-up.
                SignUpResultAction?.Invoke(accountEventResult);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"RegisteResultAction Get Err:{e}");
            }
        }

        public static event Action<IResult<SdkState, Failure<AccountSdk.LoginErrorCode>>>
            OnAccountChange;

        /// <summary>
        /// The payload is the live SdkState object, not a copy, so subscribers see later changes to
        /// it.
        /// </summary>
        public void OnAccountChanged(IResult<SdkState, Failure<AccountSdk.LoginErrorCode>> result)
        {
            try
            {
                // The error side carries an AccountSdk.LoginErrorCode, unlike the other result
                // events, which use AccountFailResult.
                OnAccountChange?.Invoke(result);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"OnChangeAccount Get Err:{e}");
            }
        }

        public static event Action<IResult<AccountSuccessResult, Failure<AccountFailResult>>> RenewResultAction;

        public void OnRenewResultAction(IResult<AccountSuccessResult, Failure<AccountFailResult>> accountEventResult)
        {
            try
            {
                // AccountStateManager.Renew raises this on success and on every failure. On
                // success OnLoginResultAction follows right after it with the same login type.
                RenewResultAction?.Invoke(accountEventResult);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"RenewResultAction Get Err:{e}");
            }
        }
        
        public static event Action OnClickBindApple;

        public void ClickBindApple()
        {
            // Not wrapped in try/catch, so an exception in a bind handler reaches the code that
            // handled the click.
            OnClickBindApple?.Invoke();
        }
        
        public static event Action OnClickBindGoogle;

        public void ClickBindGoogle()
        {
            OnClickBindGoogle?.Invoke();
        }

        public static event Func<bool> OnGetLegencyAvailable;

        /// <summary>
        /// False when nobody has subscribed. With several subscribers only the last answer counts.
        /// </summary>
        public bool GetLegencyAvailable()
        {
            // The && short-circuits, so the delegate is called only when it is non-null, and no
            // exception can come from an empty subscription.
            return OnGetLegencyAvailable != null && OnGetLegencyAvailable();
        }
    }
}
