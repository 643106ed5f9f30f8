/*
 * Drives a native one-key phone login through OneKeyBridge and reports its results on
 * AccountStateManager's login events. Initialize reads the key from the distro's app params,
 * registers it with SetAuthSDKInfo, checks the environment and then calls AccelerateLoginPage.
 * PrepareLogin repeats the registration (only if Initialize has not succeeded) and the environment
 * check, and returns them as an observable bool. Login requests a native token, exchanges a good
 * token for a server login via LoginByPNVS, and maps cancel, switch-type, other native failures
 * and timeouts to LoginErrorCode results. The key and IsSupported are static and shared, while
 * IsInitialized belongs to each instance.
 */
using System;
using BraroNia.Privacy;
using BraroNia.Services.Accounts;
using static BraroNia.Services.Accounts.AccountSdk;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using CoreKit.Config;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;


namespace BraroNia.Services.Features.Accounts
{
    /// <summary>
    /// Result of one native bridge call. Unity serializes the lowercase fields by name, and the
    /// PascalCase properties only wrap them. IsSuccess is true only when resultCode is exactly
    /// "600000"; any other code, null included, counts as failure.
    /// </summary>
    [Preserve]
    [Serializable]
    public class TXAuthResult
    {
        /// <summary>
        /// No property wraps this field, and ToString leaves it out.
        /// </summary>
        [SerializeField] public int type;

        [SerializeField] public string resultCode;

        [SerializeField] public string msg;

        // 阿里一键登录 login token
        [SerializeField] public string token;

        public string ResultCode {
            get => resultCode;
            set => resultCode = value;
        }

        public string Message {
            get => msg;
            set => msg = value;
        }

        public string Token {
            get => token;
            set => token = value;
        }

        // 获取上一个接口的调用结果，每次调用接口后都会更新
        // isSuccess    返回上一次Api调用结果（true为成功）
        public bool IsSuccess => resultCode == "600000";

        /// <summary>
        /// Interpolated into OneKeyAuth's log lines. It prints resultCode, msg and token.
        /// </summary>
        public override string ToString() {
            return "TXAuthResult{" + "resultCode='" + resultCode + '\'' + ", msg='" + msg + '\'' + ", token='" + token +
                   '\'' + '}';
        }
    }

    /// <summary>
    /// Each instance has its own IsInitialized, but the key and IsSupported are static. A second
    /// instance therefore sees the key and support result of the first, yet starts uninitialized.
    /// </summary>
    public class OneKeyAuth
    {
        /// <summary>
        /// Changed only by Initialize, and only when the app params hold a non-empty
        /// oneKeyLoginSecret. Both registration paths pass whatever value is stored here at the
        /// time.
        /// </summary>
        private static string AUTH_TOKEN_KEY = String.Empty;

        public const string Tag = "OneKeyAuth";

        /// <summary>
        /// Set only inside Initialize after SetAuthSDKInfo succeeds. PrepareLogin never sets it, so
        /// every PrepareLogin call on an instance that has not been initialized registers the key
        /// again.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Only ever set to true, by Initialize or PrepareLogin after a successful environment
        /// check. A later failed check leaves it true.
        /// </summary>
        public static bool IsSupported { get; private set; }

        /// <summary>
        /// As async void it cannot be awaited, so IsInitialized and IsSupported may still be false
        /// right after the call returns. Because the flag is set only after registration succeeds,
        /// a failed attempt can be made again.
        /// </summary>
        public async void Initialize()
        {
            if (IsInitialized)
            {
                Debug.LogWarning("OneKeyAuth already initialized");
                return;
            }

            Debug.Log("OneKeyAuth Init Start");

            // The key is read from the distro build config's appParams under oneKeyLoginSecret. A
            // missing or empty entry only logs a warning, and the key keeps its earlier value.
            if (AccountStateManager.Instance.Config.Distro.BuildConfig.appParams.TryGetValue("oneKeyLoginSecret",
                    out var secret) && !string.IsNullOrEmpty(secret))
            {
                Debug.Log("OneKeyAuth auth_token_key found in app params");
                AUTH_TOKEN_KEY = secret;
            }
            else
            {
                Debug.LogWarning(
                    $"OneKeyAuth 一键登录参数未在app params中找到，如需使用一键登录功能，请在中台打包配置：{AccountStateManager.Instance.Config.Distro.Name} 的app params中添加oneKeyLoginSecret参数");
            }

            // Registration is attempted even when no key was found. Its result alone decides
            // whether the instance becomes initialized and whether the steps below run.
            var setAuthSdkInfoRet = await OneKeyBridge.SetAuthSDKInfo(AUTH_TOKEN_KEY);

            Debug.Log($"{Tag} SetAuthSDKInfo:{setAuthSdkInfoRet}");

            if (setAuthSdkInfoRet.IsSuccess)
            {
                IsInitialized = true;

                // Runs only after registration succeeded, with the same argument 2 that
                // PrepareLogin passes.
                var checkEnvAvailableWithAuthTypeRet = await OneKeyBridge.CheckEnvAvailableWithAuthType(2);

                Debug.Log($"{Tag} CheckEnvAvailableWithAuthType:{checkEnvAvailableWithAuthTypeRet}");

                if (checkEnvAvailableWithAuthTypeRet.IsSuccess)
                {
                    IsSupported = true;

                    Debug.Log($"{Tag} AccelerateLoginPage Start");

                    // Runs only when the environment check passed. Its result is logged but not
                    // otherwise used.
                    var accelerateLoginPageRet = await OneKeyBridge.AccelerateLoginPage();

                    Debug.Log($"{Tag} AccelerateLoginPage End,ret:{accelerateLoginPageRet}");
                }
            }
        }

        /// <summary>
        /// Emits a single bool. It is true when the key is registered (or the instance is already
        /// initialized) and the environment check succeeds; otherwise it is false. Example:
        /// IsInitialized is false and SetAuthSDKInfo fails, so the first stage yields false and the
        /// environment check is skipped. Unlike Initialize it does not call AccelerateLoginPage,
        /// and exceptions from the bridge tasks reach the subscriber as errors.
        /// </summary>
        internal IObservable<bool> PrepareLogin()
        {
            Debug.Log("OneKeyAuth Call PrepareLogin");

            // For an initialized instance this single true skips registration, so only the
            // environment check runs.
            var initObservale = Observable.Return(true);

            if (!IsInitialized)
            {
                // Switches to the main thread before calling the bridge and again before reading
                // its result. Registration success becomes the bool passed on.
                initObservale = initObservale.ObserveOnMainThread().SelectMany(_ =>
                    OneKeyBridge.SetAuthSDKInfo(AUTH_TOKEN_KEY).ToObservable()
                ).ObserveOnMainThread().SelectMany(ret =>
                {
                    if (!ret.IsSuccess)
                    {
                        return Observable.Return(false);
                    }

                    return Observable.Return(true);
                });
            }

            // A false from registration short-circuits to false without asking the native side
            // about the environment.
            return initObservale.SelectMany(keyRegistered =>
            {
                if (keyRegistered)
                {
                    return OneKeyBridge.CheckEnvAvailableWithAuthType(2).ToObservable().SelectMany(
                        checkEnvAvailableWithAuthTypeRet =>
                        {
                            // On failure IsSupported is not reset; only this call's result becomes
                            // false.
                            if (checkEnvAvailableWithAuthTypeRet.IsSuccess)
                            {
                                IsSupported = true;

                                return Observable.Return(true);
                            }

                            return Observable.Return(false);
                        });
                }

                return Observable.Return(false);
            });
        }

        /// <summary>
        /// On token success it returns the server login result itself; otherwise it returns an Err
        /// whose LoginErrorCode names the native failure. Each mapped branch also raises
        /// Events.OnLoginResultAction, with the source tagged OneKeyChina.
        /// </summary>
        internal IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Login(LoginOptions options)
        {
            Debug.Log("OneKeyAuth Call Login");

            // The token request receives the user's authorized privacy choices as JSON. Results
            // are handled on the main thread, so the loading window and the event handlers below
            // run there.
            return OneKeyBridge.GetLoginTokenWithTimeout(3, PrivacyViewManager.Instance.GetAuthorizedPrivacyJson()).ToObservable().ObserveOnMainThread().SelectMany(ret =>
            {
                Debug.Log("OneKeyAuth native GetLoginTokenWithTimeout retCode:" + ret.ResultCode);

                // Only a code that IsSuccess accepts leads to a server login. Every other code
                // goes to one of the native failure branches below.
                if (ret.IsSuccess)
                {
                    // The loading window is shown with 15f as its second argument unless
                    // options.DisableLoadingScreen is set.
                    if (!options.DisableLoadingScreen)
                    {
                        CommonUiUtil.ShowLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent, 15f);
                    }

                    Debug.Log("OneKeyAuth LoginByCredential Start");

                    // The native token is exchanged under UniversalSdkType.PNVS, but the events
                    // report OneKeyChina. Do only raises events, so the server result reaches the
                    // caller unchanged.
                    return AccountStateManager.Instance.Client.UserAuth.LoginByPNVS(UniversalSdkType.PNVS, ret.Token)
                        .ObserveOnMainThread()
                        .Do(loginResult =>
                        {
                            var userSdk = UniversalSdkType.OneKeyChina;

                            if (loginResult.IsOk())
                            {
                                AccountStateManager.Instance.Events.OnLoginResultAction(
                                    Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(
                                        new AccountSuccessResult(userSdk, false, true)));
                            }
                            else
                            {
                                // A server API error passes the server's numeric error, message
                                // and details into the event. Any other failure is reported as
                                // InternalError, using that enum value's GetHashCode as the code
                                // and "unknown exception" as the text, and is logged with the auth
                                // service base URL.
                                if (loginResult.Error.Exception is ApiException<ErrorResponse> exception)
                                {
                                    AccountStateManager.Instance.Events.OnLoginResultAction(
                                        Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                                            new Failure<AccountFailResult>()
                                            {
                                                Error = new AccountFailResult(
                                                    userSdk,
                                                    false,
                                                    exception.Result.Error,
                                                    exception.Result.Msg
                                                ),
                                                Description = loginResult.Error.Description,
                                                Details = exception.Result.Errordetails,
                                                Exception = exception
                                            }
                                        )
                                    );
                                }
                                else
                                {
                                    AccountStateManager.Instance.Events.OnLoginResultAction(
                                        Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                                            new Failure<AccountFailResult>()
                                            {
                                                Error = new AccountFailResult(
                                                    userSdk,
                                                    false,
                                                    LoginErrorCode.InternalError.GetHashCode(),
                                                    "unknown exception"
                                                ),
                                                Description = loginResult.Error.Description,
                                                Exception = loginResult.Error.Exception
                                            }
                                        )
                                    );

                                    Debug.LogError(new AccountChainException<string>(AccountStateManager.Instance.Client.UserAuth.BaseUrl));
                                }
                            }
                        });
                }

                // Result code 700010 maps to NativeClientCancel. The event and the returned Err
                // each get their own NativeClientException carrying the raw code and message.
                if (ret.ResultCode == "700010")
                {
                    AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                        new Failure<AccountFailResult>()
                        {
                            Error = new AccountFailResult(
                                UniversalSdkType.OneKeyChina,
                                false,
                                LoginErrorCode.NativeClientCancel.GetHashCode(),
                                LoginErrorCode.NativeClientCancel.ToString()
                            ),
                            Description = LoginErrorCode.NativeClientCancel.ToString(),
                            Exception = new NativeClientException()
                            {
                                ErrorCode = ret.ResultCode,
                                Reason = ret.Message
                            }
                        }
                    ));

                    return Observable.Return(
                        Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>()
                        {
                            Error = LoginErrorCode.NativeClientCancel,
                            Exception = new NativeClientException()
                            {
                                ErrorCode = ret.ResultCode,
                                Reason = ret.Message
                            }
                        })
                    );
                }

                // PNVS 失败后，前端 switch 免密登录类型
                if (ret.ResultCode == "700001")
                {
                    // Same shape as the cancel branch, but with NativeClientSwitchLoginType for
                    // code 700001.
                    AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                        new Failure<AccountFailResult>()
                        {
                            Error = new AccountFailResult(
                                UniversalSdkType.OneKeyChina,
                                false,
                                LoginErrorCode.NativeClientSwitchLoginType.GetHashCode(),
                                LoginErrorCode.NativeClientSwitchLoginType.ToString()
                            ),
                            Description = LoginErrorCode.NativeClientSwitchLoginType.ToString(),
                            Exception = new NativeClientException()
                            {
                                ErrorCode = ret.ResultCode,
                                Reason = ret.Message
                            }
                        }
                    ));

                    return Observable.Return(
                        Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>()
                        {
                            Error = LoginErrorCode.NativeClientSwitchLoginType,
                            Exception = new NativeClientException()
                            {
                                ErrorCode = ret.ResultCode,
                                Reason = ret.Message
                            }
                        })
                    );
                }

                {
                    // Fallback for any other non-success code, null or empty included. It is
                    // reported as NativeClientError, with the raw code and message kept.
                    AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                        new Failure<AccountFailResult>()
                        {
                            Error = new AccountFailResult(
                                UniversalSdkType.OneKeyChina,
                                false,
                                LoginErrorCode.NativeClientError.GetHashCode(),
                                LoginErrorCode.NativeClientError.ToString()
                            ),
                            Description = LoginErrorCode.NativeClientError.ToString(),
                            Exception = new NativeClientException()
                            {
                                ErrorCode = ret.ResultCode,
                                Reason = ret.Message
                            }
                        }
                    ));

                    return Observable.Return(
                        Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>()
                        {
                            Error = LoginErrorCode.NativeClientError,
                            Exception = new NativeClientException()
                            {
                                ErrorCode = ret.ResultCode,
                                Reason = ret.Message
                            }
                        })
                    );
                }
            }).Catch<IResult<SdkState, Failure<LoginErrorCode>>, TimeoutException>(e =>
            {
                // This Catch wraps the whole pipeline above, so a TimeoutException from either the
                // token request or the server login ends up here. Other exception types still
                // reach the subscriber as errors.
                Debug.Log("OneKeyAuth. Timeout.");

                // The event gets a NativeClientException whose code and reason are both the text
                // Timeout. The returned Err carries only LoginErrorCode.Timeout, without an
                // exception.
                AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                    new Failure<AccountFailResult>()
                    {
                        Error = new AccountFailResult(
                            UniversalSdkType.OneKeyChina,
                            false,
                            LoginErrorCode.Timeout.GetHashCode(),
                            LoginErrorCode.Timeout.ToString()
                        ),
                        Description = LoginErrorCode.Timeout.ToString(),
                        Exception = new NativeClientException
                        {
                            ErrorCode = "Timeout",
                            Reason = "Timeout"
                        }
                    }
                ));

                return Observable.Return(
                    Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>()
                    {
                        Error = LoginErrorCode.Timeout
                    })
                );
            });
        }

        /// <summary>
        /// Calls the native login page step again without checking IsInitialized or IsSupported. As
        /// async void it cannot be awaited, and its result is only logged.
        /// </summary>
        public async void AccelerateLoginPage()
        {
            Debug.Log("OneKeyAuth AccelerateLoginPage Start");

            var accelerateLoginPageRet = await OneKeyBridge.AccelerateLoginPage();

            Debug.Log($"{Tag} AccelerateLoginPage End,ret:{accelerateLoginPageRet}");
        }
    }
}
