/*
 * Wraps native sign-in agents, the account web service and the cloud-save UI in one facade that
 * games call for login, binding and account pages. Bootstrap builds the instance, bridges UI
 * hooks, creates the shared AccountStateManager and attaches the privacy handler; every instance
 * method then reads StateManager, so Bootstrap must run first. Login either renews a cached
 * session through Renew or starts a fresh login by a native agent (AgentLogin, then
 * LoginByCredential), by guest credentials, by one-key login or by the webview login UI. Bind and
 * Inspect reuse AgentLogin to get a native credential for profile endpoints, while BindPhone,
 * BindEmail and LogOff open a web page and react to its JS messages. Results travel as UniRx
 * observables of Result values whose errors are mapped onto the enums declared here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Sdk.UI;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using BraroNia.Services.Core.Libs;
using BraroNia.Services.Features.Accounts;
using BraroNia.Services.Utils.I2.Loc;
using BraroNia.Webview;
using CoreKit.Agent;
using CoreKit.Config;
using CoreKit.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UniRx;
using UnityEngine;

namespace BraroNia.Services.Accounts
{
    /// <summary>
    /// The constructor is private, so an instance comes only from Bootstrap; the two SwitchLanguage
    /// overloads satisfy ISwitchLanguage.
    /// </summary>
    public class AccountSdk : ISwitchLanguage
    {
        public class AgentLoginResult : Result<AgentLoginResponse, SdkError>
        {
        }

        /// <summary>
        /// Carries the native agent's errorCode and message when a native login fails; Bind,
        /// Inspect and LoginByAgent put it in Failure.Exception beside a NativeClientError kind.
        /// </summary>
        public class NativeClientException : Exception
        {
            public string ErrorCode;
            public string Reason;
        }

        /// <summary>
        /// Bootstrap sets this to true after the state manager, one-key auth and privacy handler
        /// are in place, and it guards that setup block.
        /// </summary>
        public bool isInit = false;

        public struct AgentLoginResponse
        {
            /// <summary>
            /// Raw JSON handed to the onLogin callback; Bind and Inspect deserialize it into
            /// GooglePlayLoginArgs or AppleLogin, and LoginByAgent passes it unchanged as the
            /// credential.
            /// </summary>
            public string Json { get; set; }
        }

        public class BindGenericResult : Result<SdkState, Failure<BindErrorKind>>
        {
        }

        /// <summary>
        /// The API catch in Bind casts the server's integer error straight to this enum, so its
        /// numbers must match the server's codes; a code with no member here becomes an unnamed
        /// enum value.
        /// </summary>
        public enum BindErrorKind
        {
            /// 该登录方式已绑定其他用户
            AlreadyExists = 0,

            /// 该登录方式未绑定其他用户
            NotFound = 1,

            /// 账号已失效，请重新登录
            Unauthenticated = 2,

            /// 无效参数
            InvalidArgument = 3,

            /// 发生未知错误，请稍后重试
            UnExpected = 4,

            /// 原生客户端发生错误，请稍后重试
            NativeClientError = 5,

            Timeout = 6,
        }

        public class InspectGenericResult : Result<UserAuthService.InspectResult,
            Failure<UserAuthService.InspectErrorKind>>
        {
        }

        /// <summary>
        /// VerifyPhoneNumber yields Timeout when the profile request times out, UnExpected for any
        /// other exception, and Exit when the stream ends with no item because AgentHub was
        /// destroyed.
        /// </summary>
        public enum VerifyErrorKind
        {
            /// 用户已经验证了手机号码
            AlreadyExists = 0,

            /// 未知或没考虑的错误
            UnExpected = 1,

            /// 拉取用户信息超时
            Timeout = 2,

            /// 退出当前sdk或退出登陆
            Exit = 3
        }

        public class VerifyPhoneNumberResult : Result<SdkState, Failure<VerifyErrorKind>>
        {
        }

        public class LoginGenericResult : Result<SdkState, Failure<LoginErrorCode>>
        {
        }

        /// <summary>
        /// Settings for Login(LoginOptions); null Type and AutoRenew are filled from the default
        /// grant type and from GetDefaultLoginOptionsByLoginType.
        /// </summary>
        public class LoginOptions
        {
            public UniversalSdkType? Type { get; set; }
            public bool? AutoRenew { get; set; }
            /// <summary>
            /// Passed to the native agent's callLogin; Login(options) turns a null value into an
            /// empty string.
            /// </summary>
            public string Extra { get; set; } = "";
            /// <summary>
            /// Called with the renew outcome (true on success) before Login decides whether to fall
            /// back to a fresh login.
            /// </summary>
            public Action<bool> AfterRenew { get; set; } = null;
            /// <summary>
            /// When true, Login and StartLogin neither show nor hide the loading window on
            /// ShowLoadingTransformParent.
            /// </summary>
            public bool DisableLoadingScreen { get; set; } = false;
            /// <summary>
            /// When a renew fails, Login returns that failure instead of starting a fresh login,
            /// and on Unauthenticated also calls ExternalLogout.
            /// </summary>
            public bool DisableAutoLoginAfterAutoRenew { get; set; } = false;
        }

        /// <summary>
        /// Local returns the cached SdkState at once; Remote fetches the profile from the server
        /// and replaces State.User.
        /// </summary>
        public enum GetUserProfileMode
        {
            Local,
            Remote,
        }

        /// <summary>
        /// SwitchWebviewLogin casts the integer ErrCode of a web login result to this enum, and
        /// Renew and LoginByAgent send (int) of these values in AccountFailResult, so the numbers
        /// double as wire codes. The one-key branch of StartLogin suppresses toasts for
        /// NativeClientError, NativeClientCancel, NativeClientSwitchLoginType and
        /// PlatformNotSupport.
        /// </summary>
        public enum LoginErrorCode
        {
            /// 该登录方式未绑定任何账号
            UserNotExists = 0,

            /// OK
            Ok = 200,

            PNVSLoginThrottled = 429,

            /// 无效参数
            InvalidArgument = 10000,

            /// 账号或凭证已失效，需要重新登录
            Unauthenticated = 10001,

            /// 方法不存在
            FunctionNotFound = 10002,

            /// 服务器发生未知错误，请稍后重试
            UnExpectError = 10003,

            /// 该游戏账号已被管理员封禁
            PlayerHasBeenBanned = 10004, //1.PlayerBannedException 2.PlayerBanned

            /// 网络不可用
            NetworkUnavailable = 10005,

            /// 登录超时
            Timeout = 10006,

            /// 内部发生未知错误，请稍后重试
            ServiceUnavailable = 10007,

            /// 原生登录未能成功, 请联系开发者
            NativeClientError = 10008,

            /// 登录次数超限
            LoginAttemptThrottled = 10009,

            /// 玩家未被批准访问
            PlayerBetaAccessNotAvailable = 10010,

            /// 玩家Beta权限过期
            PlayerBetaAccessExpired = 10011,

            /// 玩家Beta权限还没开始
            PlayerBetaAccessNotStarted = 10012,

            /// 本地的自动延期：游戏暂时不可用，请稍后重试。请查看下方 友情提醒
            CloseServices = 10013,

            /// 登陆取消，请重新登陆
            Cancelled = 100014,

            /// 内部发生未知错误，请稍后重试
            InternalError = 100015,

            /// 账号被渠道封禁
            DistroLoginNotAllowed = 10016,

            /// 已经关闭账号注册功能
            DistroNewPlayerNotAllowed = 10017,

            /// 账号已申请注销处于冷静期
            AccountDeactivating = 10018,

            /// 一键登录被用户取消
            NativeClientCancel = 20000,

            /// 一键登录当前平台机型不支持
            PlatformNotSupport = 20001,
            
            /// 切换登录方式
            NativeClientSwitchLoginType = 20002
        }

        /// <summary>
        /// Points the shared loading and cloud-save parents at the cloud-save canvas, binds the
        /// abstract CommonUiUtil hooks to concrete windows, and listens for native user switches.
        /// Each construction adds these handlers again.
        /// </summary>
        private AccountSdk(BraroNiaServiceCore core)
        {
            //UI
            Root = AccountSdkUIFacade.GetCloudSaveCanvas();
            // Later toasts, dialogs and loading windows across the SDK are all parented to
            // ShowLoadingTransformParent, so it has to be set before any of them is shown.
            AccountSdkController.ShowLoadingTransformParent = Root;
            AccountSdkController.ShowLoadingCloudSaveParent = Root;
            // Each hook receives an object and casts it with as, so an argument that is not a
            // Transform arrives at UiUtil as null.
            CommonUiUtil.ShowLoadingAction += (obj, destroyTime, extra) =>
            {
                var transform = obj as Transform;
                UiUtil.ShowLoadingWindow(transform, destroyTime);
            };
            CommonUiUtil.HideLoadingAction += obj =>
            {
                var transform = obj as Transform;
                UiUtil.HideLoadingWindow(transform);
            };
            CommonUiUtil.ShowDialogAction += (obj, title, content, agreeAction, disagreeAction, dialogOptions) =>
            {
                var transform = obj as Transform;
                UiUtil.ShowDialogWindow(transform, title, content, agreeAction, disagreeAction, dialogOptions);
            };
            CommonUiUtil.ShowNewDialogAction += (obj, title, context, agree, disagree) =>
            {
                var transform = obj as Transform;
                UiUtil.ShowDialogWindow(transform, title, context, agree, disagree);
                
            };
            CommonUiUtil.ShowMsgAction += (obj, msg, seconds) =>
            {
                var transform = obj as Transform;
                UITempMsg.ShowTmpMsg(transform, msg, seconds);
            };
            var adaptor = core.AgentAdaptor;
            // On a native user switch the new credential JSON is sent as a GoogleSignIn credential
            // login; the observable only runs because of the Subscribe at its end.
            adaptor.AgentHub.Callback.onSwitchUser += (json, agent) =>
            {
                StateManager.Client.UserAuth.LoginByCredential(UniversalSdkType.GoogleSignIn, json)
                    .Select(r =>
                    {
                        // On failure the state is cleared first, then the native agent of the
                        // session's LoginBy is logged out, and a toast tells the user the switch
                        // failed.
                        if (!r.IsOk())
                        {
                            StateManager.ExternalLogout();
                            adaptor.AgentHub.GetAccountAgent(AccountStateManager.Instance.State.Session.LoginBy)
                                .callLogout("");//退出google登录，防止之后使用后台绑定的google一键登录
                            ShowMsg("切换账号失败");
                        }
                        // Raised for both outcomes, so listeners receive the failed result as well
                        // as the new account.
                        StateManager.Events.OnAccountChanged(r);
                        return r;
                    }).Subscribe();
            };
        }

        /// <summary>
        /// Creates the SDK from config: global login hooks, localization and resource singletons,
        /// the instance, its language, then the shared AccountStateManager and one-key auth. The
        /// returned instance's StateManager is AccountStateManager.Instance.
        /// </summary>
        public static AccountSdk Bootstrap(AccountSdkConfig config)
        {
            // After each successful login the current player id and user id are pushed to AgentHub
            // as environment-tag info; the lambda is added on every Bootstrap call.
            SdkEvents.LoginResultAction += async (result) =>
            {
                if (result.IsOk())
                { 
                    AgentHub.Instance.Callback.OnEnvironmentTagChanged(new WaterInfo
                    {
                        pid = AccountStateManager.Instance.State.User.PlayerId.ToString(),
                        uid = AccountStateManager.Instance.State.User.Id.ToString()
                    });
                }
            };
            
            // Both singletons back the GetNetLocalization lookups and resource loading used
            // throughout the SDK, so they are filled before the instance and its UI are built.
            Singleton<Localization>.Instance.Inject(new ConcreteLocalization());
            Singleton<ResourcesHelper>.Instance.Inject(new ConcreteResources());
            var sdk = new AccountSdk(config.Core);
            // At this point StateManager is still null, so SwitchLanguage only sets the I2
            // language and does not write Context.GameLang.
            sdk.SwitchLanguage(config.Core.Context.GameLang);
            if (!sdk.isInit)
            {
                // Lets cloud-save UI attach an I2 Localize component to a text object, with the
                // given string as its term.
                CloudSaveUiUtil.AddLocalizeAction += (x, y) =>
                    x.gameObject.AddComponent<BraroNia.Services.Utils.I2.Loc.Localize>().Term = y;
                AccountStateManager.Instance = new AccountStateManager(config.Core, config.Config);
                //触发用于解决访问token过期问题
                AccountStateManager.Instance.Events.Initialized();
                //持有 AccountStateManager 的引用
                sdk.StateManager = AccountStateManager.Instance;
                sdk.isInit = true;
                // Always created, so TryOneKeyLogin can call it. It is only initialised when
                // one-key login is accepted for BraroNia.
                sdk.OneKeyAuth = new OneKeyAuth();
                // Initialize runs only when one-key login is accepted for BraroNia; StartLogin
                // checks acceptance again before it calls TryOneKeyLogin.
                if (AccountStateManager.Instance.AcceptOneKeyLoginType(UniversalSdkType.BraroNia))
                {
                    sdk.OneKeyAuth.Initialize();
                }

                //绑定隐私政策Event
                AccountStateManager.Instance.Core.AgentAdaptor.AgentHub.Callback.onDisAgreePrivacy -=
                    OnDisAgreePrivacy;
                // OnDisAgreePrivacy is a static local function, so every delegate for it is equal;
                // removing before adding keeps a single subscription.
                AccountStateManager.Instance.Core.AgentAdaptor.AgentHub.Callback.onDisAgreePrivacy +=
                    OnDisAgreePrivacy;
            }

            // Order matters: accounts are logged out and the event is raised before
            // Application.Quit ends the app.
            static void OnDisAgreePrivacy(string extra)
            {
                AccountSdkController.LogoutAll();
                AccountStateManager.Instance.Events.DisAgreePrivacy(extra);
                Application.Quit();
            }

            //方便调用Sdk不需要去调用到UI部分
            AccountSdkUIFacade.GetCloudSaveCanvas();
            return sdk;
        }

        /// <summary>
        /// The cloud-save canvas found in the constructor; it is also used as the loading and
        /// cloud-save parent.
        /// </summary>
        public Transform Root { get; set; }
        /// <summary>
        /// Set by Bootstrap to AccountStateManager.Instance; nearly every instance method reads
        /// Config, Core, Client or State through it.
        /// </summary>
        public AccountStateManager StateManager;
        /// <summary>
        /// Always assigned by Bootstrap; TryOneKeyLogin calls PrepareLogin and Login on it.
        /// </summary>
        public OneKeyAuth OneKeyAuth;

        private GameObject LoginWindow { get; set; }

        /// <summary>
        /// Asks the native agent registered for type to log out.
        /// </summary>
        private void AgentLogout(UniversalSdkType type)
        {
            StateManager.Core.AgentAdaptor.AgentHub.GetAccountAgent(type).callLogout("");
        }

        /// <summary>
        /// Starts a native login with the agent for type and returns its single result as an
        /// observable. The callbacks may run off the main thread, so they feed a Subject; the
        /// filter keeps only this agent's result, and Finally removes both callbacks when the
        /// stream ends or is disposed.
        /// </summary>
        private IObservable<IResult<AgentLoginResponse, SdkError>> AgentLogin(UniversalSdkType type,
            string extra = "")
        {
            Debug.Log("Call agentLogin");
            var adaptor = StateManager.Core.AgentAdaptor;
            //通过凭证登录的时候使用到
            var agent = adaptor.AgentHub.GetAccountAgent(type);
            // A missing agent throws at call time, before any observable exists, so callers see a
            // plain exception rather than an error result.
            if (agent == null)
            {
                throw new Exception("invalid agent config");
            }

            // Each item pairs the reporting agent with its result, so the filter below can drop
            // callbacks that belong to other agents.
            var subject = new Subject<(SdkAgent agent, IResult<AgentLoginResponse, SdkError> result)>();
            //onLoginCallBack可能会在一些非Android主线程获取到回调信息，因此这里封装了一层让结果通过主线程分发
            adaptor.AgentHub.Callback.onLogin += OnLogin;
            adaptor.AgentHub.Callback.onLoginFail += OnLoginFail;

            void OnLogin(string json, SdkAgent currentAgent)
            {
                Debug.Log("receive agent callback");
                Debug.Log("agent onLoginCallback receive");
                Debug.Log($"is the some agent: {currentAgent == agent}");
                subject.OnNext((currentAgent, Result<AgentLoginResponse, SdkError>.Ok(new AgentLoginResponse()
                {
                    Json = json,
                })));
                // Another agent's result is filtered out below and leaves this login pending.
                if (currentAgent == agent) subject.OnCompleted();
            }

            // Shows a login-failed toast with the native error code appended, then forwards the
            // error as an Err result.
            void OnLoginFail(SdkError error, SdkAgent currentAgent)
            {
                Debug.Log("receive agent LoginFail callback");
                Debug.Log($"is the some agent: {currentAgent == agent}");
                var defaultErr = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/login_error", "登录失败");
                var errCode = $"{error.errorCode}";
                CommonUiUtil.ShowMsg(AccountSdkController.ShowLoadingTransformParent,
                    string.IsNullOrEmpty(errCode) ? defaultErr : defaultErr + ": " + error.errorCode);

                subject.OnNext((currentAgent, Result<AgentLoginResponse, SdkError>.Err(error)));
                if (currentAgent == agent) subject.OnCompleted();
            }

            // The callbacks are attached before callLogin, and only then is the login started.
            agent.callLogin(extra);
            // Only this agent's result passes the filter. The two handlers are detached when that
            // result has arrived, or when the caller unsubscribes first.
            return subject.Where(tuple => tuple.agent == agent)
                .Select(tuple =>
                {
                    Debug.Log("receive message in subject observer");
                    return tuple.result;
                })
                .Finally(() =>
                {
                    //这里直接取消监听，避免生命周期长，导致的冲突问题
                    adaptor.AgentHub.Callback.onLogin -= OnLogin;
                    adaptor.AgentHub.Callback.onLoginFail -= OnLoginFail;
                });
        }

        /// <summary>
        /// Returns a fixed log-off address; it does not follow the host-based switch in GetDomain.
        /// </summary>
        public string GetLogOffURL()
        {
            return $"https://accounts.service.example/logoff-account";
        }

        /// <summary>
        /// Opens the bind-phone web page and reports its outcome through SdkEvents.BindPhone. The
        /// token is injected after the first page load and again on each refresh-token message. A
        /// success updates State.User.Phone and reports at once; failure or cancel is reported when
        /// the webview closes.
        /// </summary>
        public void BindPhone()
        {
            var webView = StateManager.Core.WebViewClient;
            // "2" with "Cancel" is the untouched state, "0" marks success and "1" failure;
            // OnWebviewClose relies on these values.
            var state = "2";
            var resultData = "Cancel";
            webView.OnPageLoadFinish -= OnPageLoadFinish;
            webView.OnPageLoadFinish += OnPageLoadFinish;
            // One-shot: the handler removes itself, so only the first finished load injects the
            // login token.
            void OnPageLoadFinish(WebViewClient client, int statusCode, string url)
            {
                client.OnPageLoadFinish -= OnPageLoadFinish;
                Debug.Log($"webview load finish WebViewClient{client} ,statusCode:{statusCode} url:{url}");
                client.InjectLoginToken(AccountStateManager.Instance.Core.Context.Token);
            }

            webView.OnJSMessageReceived -= OnJsMessageReceived;
            webView.OnJSMessageReceived += OnJsMessageReceived;
            webView.OnWebviewShouldClose -= OnWebviewClose;
            webView.OnWebviewShouldClose += OnWebviewClose;

            // Handles "send-message" messages that carry an action-name argument, plus
            // "refresh-token" messages; any other path is logged and ignored.
            void OnJsMessageReceived(WebViewClient client, WebViewClient.JSMessage message)
            {
                Debug.Log($"webview message received WebViewClient{client}, message: {message.Path}");
                if (message.Path.Equals("send-message") &&
                    message.Args.TryGetValue("action-name", out string actionName))
                {
                    // The optional data argument is base64url, converted to standard base64 and
                    // decoded to a JSON string before use.
                    if (actionName == "bind-phone-success")
                    {
                        state = "0";
                        string base64Data = null;
                        if (message.Args.ContainsKey("data"))
                        {
                            base64Data =
                                CryptUtil.DecodeBase64(CryptUtil.ConvertBase64URL2Base64(message.Args["data"]));
                        }

                        Debug.Log("received bind-phone-succes message, Invoke OnBindPhone Detatils:" + base64Data);

                        //更新UserInfo
                        var user = AccountStateManager.Instance.State?.User;
                        if (user != null && base64Data != null)
                        {
                            // A parse failure is only logged: Phone stays unchanged, but the event
                            // below still fires with the decoded data.
                            try
                            {
                                var phone = JObject.Parse(base64Data)
                                    .Value<string>("phone");
                                user.Phone = phone;
                            }
                            catch (JsonReaderException ex)
                            {
                                Debug.LogError($"JSON 格式错误: {ex.Message}");
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError($"发生错误: {ex.Message}");
                            }
                        }

                        resultData = base64Data;
                        SdkEvents.BindPhone(state, resultData);
                    }

                    // A failure only records state "1" and the decoded data; nothing is raised
                    // until OnWebviewClose.
                    if (actionName == "bind-phone-failure")
                    {
                        state = "1";
                        string base64Data = null;
                        if (message.Args.ContainsKey("data"))
                        {
                            base64Data =
                                CryptUtil.DecodeBase64(CryptUtil.ConvertBase64URL2Base64(message.Args["data"]));
                        }

                        Debug.Log("received bind-phone-failure message, detatils:" + base64Data);
                        resultData = base64Data;
                    }
                }

                // The page asks for a fresh token; the current Context.Token is injected again.
                if (message.Path.Equals("refresh-token"))
                {
                    Debug.Log("received refresh-token message, login again");
                    client.InjectLoginToken(AccountStateManager.Instance.Core.Context.Token);
                }
            }

            ;

            //取消也往外抛个空的消息
            bool OnWebviewClose(WebViewClient client)
            {
                if (state != "0") SdkEvents.BindPhone(state, resultData);
                client.OnJSMessageReceived -= OnJsMessageReceived;
                client.OnWebviewShouldClose -= OnWebviewClose;
                return true;
            }

            //新webview loading页面和目标页面route文件路径关系
            var url = GetDomain() + "/loading?redirectTo=/bind-phone" + "?distroId=" +
                      StateManager.Core.Context.DistroId;
            // Opened landscape with a toolbar; pDNS use follows the distro build config.
            webView.ShowOrCreateWebview(url,
                new OverrideWebviewSetting
                {
                    OpenPdns = StateManager.Config.Distro.BuildConfig.usePDns,
                    WebviewOrientation = WebviewOrientation.LANDSCAPE,
                    IsShowToolBar = true,
                    IsFade = true,
                });
        }

        /// <summary>
        /// Same flow as BindPhone for the bind-email page: success updates State.User.Email and
        /// raises SdkEvents.BindEmail at once, while failure or cancel is raised on close.
        /// </summary>
        public void BindEmail()
        {
            var webView = StateManager.Core.WebViewClient;
            var state = "2";
            var resultData = "Cancel";
            webView.OnPageLoadFinish -= OnPageLoadFinish;
            webView.OnPageLoadFinish += OnPageLoadFinish;

            void OnPageLoadFinish(WebViewClient client, int statusCode, string url)
            {
                client.OnPageLoadFinish -= OnPageLoadFinish;
                Debug.Log($"webview load finish WebViewClient{client} ,statusCode:{statusCode} url:{url}");
                client.InjectLoginToken(AccountStateManager.Instance.Core.Context.Token);
            }

            webView.OnJSMessageReceived -= OnJsMessageReceived;
            webView.OnJSMessageReceived += OnJsMessageReceived;
            webView.OnWebviewShouldClose -= OnWebviewClose;
            webView.OnWebviewShouldClose += OnWebviewClose;

            // Recognises the bind-email-success and bind-email-failure actions and refresh-token
            // messages.
            void OnJsMessageReceived(WebViewClient client, WebViewClient.JSMessage message)
            {
                Debug.Log($"webview message received WebViewClient{client}, message: {message.Path}");
                if (message.Path.Equals("send-message") &&
                    message.Args.TryGetValue("action-name", out string actionName))
                {
                    if (actionName == "bind-email-success")
                    {
                        state = "0";
                        //Data解析
                        string base64Data = null;
                        if (message.Args.ContainsKey("data"))
                        {
                            base64Data =
                                CryptUtil.DecodeBase64(CryptUtil.ConvertBase64URL2Base64(message.Args["data"]));
                        }

                        Debug.Log("received bind-email-succes message, Invoke OnBindEmail Detatils:" + base64Data);

                        //更新UserInfo
                        var user = AccountStateManager.Instance.State?.User;
                        // The email is written only when a user exists and data was present; parse
                        // errors are logged and the event still fires.
                        if (user != null && base64Data != null)
                        {
                            try
                            {
                                var email = JObject.Parse(base64Data)
                                    .Value<string>("email");
                                user.Email = email;
                            }
                            catch (JsonReaderException ex)
                            {
                                Debug.LogError($"JSON 格式错误: {ex.Message}");
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError($"发生错误: {ex.Message}");
                            }
                        }

                        resultData = base64Data;
                        SdkEvents.BindEmail(state, resultData);
                    }

                    if (actionName == "bind-email-failure")
                    {
                        state = "1";
                        string base64Data = null;
                        if (message.Args.ContainsKey("data"))
                        {
                            base64Data =
                                CryptUtil.DecodeBase64(CryptUtil.ConvertBase64URL2Base64(message.Args["data"]));
                        }

                        Debug.Log("received bind-email-failure message, detatils:" + base64Data);
                        resultData = base64Data;
                    }
                }

                if (message.Path.Equals("refresh-token"))
                {
                    Debug.Log("received refresh-token message, login again");
                    client.InjectLoginToken(AccountStateManager.Instance.Core.Context.Token);
                }
            }

            //取消也往外抛个空的消息
            bool OnWebviewClose(WebViewClient client)
            {
                if (state != "0") SdkEvents.BindEmail(state, resultData);
                client.OnJSMessageReceived -= OnJsMessageReceived;
                client.OnWebviewShouldClose -= OnWebviewClose;
                return true;
            }

            //新webview loading页面和目标页面route文件路径关系
            var url = GetDomain() + "/loading?redirectTo=/bind-email" + "?distroId=" +
                      StateManager.Core.Context.DistroId;
            webView.ShowOrCreateWebview(url,
                new OverrideWebviewSetting
                {
                    OpenPdns = StateManager.Config.Distro.BuildConfig.usePDns,
                    WebviewOrientation = WebviewOrientation.LANDSCAPE,
                    IsShowToolBar = true,
                    IsFade = true,
                });
        }

        /// <summary>
        /// Chooses the account web host from the suffix of the API client's base host: one suffix
        /// picks a plain-http development host, another a test host, and any other host keeps the
        /// default.
        /// </summary>
        private string GetDomain()
        {
            var domain = "https://accounts.service.example";
            var host = StateManager.Core.Client.Client.AsHttpClient().BaseAddress.Host;
            if (host.EndsWith(".room")) domain = "http://accounts.dev.example";
            if (host.EndsWith(".tech")) domain = "https://accounts.test.example";
            return domain;
        }

        /// <summary>
        /// Opens the account log-off page in portrait and injects the login token on every finished
        /// page load. When the page reports logoff-finished, the log-off event fires and all
        /// accounts are logged out.
        /// </summary>
        public void LogOff()
        {
            var webView = StateManager.Core.WebViewClient;
            webView.OnPageLoadFinish -= LogOffOnPageLoadFinish;
            webView.OnPageLoadFinish += LogOffOnPageLoadFinish;
            webView.OnJSMessageReceived -= OnJsMessageReceived;
            webView.OnJSMessageReceived += OnJsMessageReceived;

            void LogOffOnPageLoadFinish(WebViewClient client, int statusCode, string url)
            {
                Debug.Log($"webview loaq finish WebViewClient{client} ,statusCode:{statusCode} url:{url}");
                client.InjectLoginToken(AccountStateManager.Instance.Core.Context.Token);
            }

            void OnJsMessageReceived(WebViewClient client, WebViewClient.JSMessage message)
            {
                Debug.Log($"webview message received WebViewClient{client}, message: {message.Path}");
                // The page's type argument becomes LogOffExtra.State, with "unknown" when it is
                // absent; the event fires before LogoutAll clears the accounts.
                if (message.Path.Equals("logoff-finished"))
                {
                    var state = message.Args.GetValueOrDefault("type", "unknown");
                    Debug.Log("received logoff-finished message, state:" + state);

                    var res = new LogOffExtra
                    {
                        State = state,
                    };
                    //关闭界面事件
                    AccountStateManager.Instance.Events.OnLogoffAction(true ,res);
                    Debug.Log("received logoff-finished message,do logout");
                    AccountSdkController.LogoutAll();
                }

                if (message.Path.Equals("refresh-token"))
                {
                    Debug.Log("received refresh-token message, login again");
                    client.InjectLoginToken(AccountStateManager.Instance.Core.Context.Token);
                }
            }

            //新webview loading页面和目标页面route文件路径关系
            var url = GetDomain() + "/loading?redirectTo=/new-logoff-account" + "?distroId=" +
                      StateManager.Core.Context.DistroId;
            webView.ShowOrCreateWebview(url,
                new OverrideWebviewSetting
                {
                    OpenPdns = StateManager.Config.Distro.BuildConfig.usePDns,
                    WebviewOrientation = WebviewOrientation.PORTRAIT,
                    IsShowToolBar = true,
                    IsFade = true,
                });
        }

        /// <summary>
        /// 绑定一个新的账户身份至当前登录的渠道账户
        /// <br></br>
        /// <b>[已弃用 请使用Inspect]</b>使用此方法可以仅做一次性验证并返回当前类型账户的验证信息，<b>不会影响</b>当前用户的登录状态
        /// </summary>
        /// <param name="type"></param>
        public IObservable<IResult<SdkState, Failure<BindErrorKind>>> Bind(
            UniversalSdkType type = UniversalSdkType.Unknown, string extra = "")
        {
            // Unknown is replaced by the configured default grant type; when that is also Unknown
            // the call throws.
            if (type == UniversalSdkType.Unknown)
            {
                type = StateManager.Config.GetDefaultGrantTypeKey();
                if (type == UniversalSdkType.Unknown) throw new Exception("invalid grantType config");
            }


            // 外部配置可能不符合预期，外部需要包装为new异常入口
            if (UniversalSdkType.BraroNiaMail == type ||
                UniversalSdkType.BraroNia == type ||
                UniversalSdkType.BraroNiaPhone == type)
                throw new NotSupportedException();

            // Gets a native credential first. A native failure becomes NativeClientError carrying
            // the native code and message; otherwise the credential goes to the type's bind
            // endpoint.
            return AgentLogin(type, extra)
                .SelectMany(result =>
                {
                    Debug.Log($"send bind request, type: {type}");
                    if (!result.IsOk())
                    {
                        return Observable.Return<IResult<SdkState, Failure<BindErrorKind>>>(
                            Result<SdkState, Failure<BindErrorKind>>.Err(
                            new Failure<BindErrorKind>
                            {
                                Error = BindErrorKind.NativeClientError,
                                Exception = new NativeClientException()
                                {
                                    ErrorCode = result.Error.errorCode,
                                    Reason = result.Error.message,
                                },
                            }
                        ));
                    }

                    // API errors map their server code onto BindErrorKind by cast; any other
                    // exception becomes Unauthenticated with the exception attached. Example: a
                    // server error of 0 becomes AlreadyExists.
                    return BindByType(result)
                        .Catch<IResult<SdkState, Failure<BindErrorKind>>, ApiException<ErrorResponse>>(ex =>
                        {
                            Debug.Log($"bind failed and got api exception, type: {type}");
                            return Observable.Return<IResult<SdkState, Failure<BindErrorKind>>>(
                                Result<SdkState, Failure<BindErrorKind>>.Err(new Failure<BindErrorKind>
                                {
                                    Error = (BindErrorKind)ex.Result.Error,
                                }));
                        })
                        .Catch<IResult<SdkState, Failure<BindErrorKind>>, Exception>(ex =>
                        {
                            Debug.Log($"bind failed and got unknown exception, type: {type}, e: {ex}");
                            Debug.LogException(ex);
                            return Observable.Return<IResult<SdkState, Failure<BindErrorKind>>>(
                                Result<SdkState, Failure<BindErrorKind>>.Err(new Failure<BindErrorKind>
                                {
                                    Error = BindErrorKind.Unauthenticated,
                                    Exception = ex,
                                }));
                        });
                });

            // Only Google and Apple have bind endpoints; any other type throws here.
            IObservable<IResult<SdkState, Failure<BindErrorKind>>> BindByType(
                IResult<AgentLoginResponse, SdkError> result)
            {
                switch (type)
                {
                    // The reply is stored on State.User (GooglePlay or Apple) on the main thread,
                    // and the whole State is returned.
                    case UniversalSdkType.Google:
                        return StateManager.Client.UserProfile
                            .BindingWithGooglePlayAsync(
                                JsonConvert.DeserializeObject<UserAuthService.GooglePlayLoginArgs>(result.Data.Json)
                            ).ToObservable()
                            .ObserveOnMainThread()
                            .Select(reply =>
                            {
                                Debug.Log($"bind success, type: {type}");
                                StateManager.State.User.GooglePlay = reply;
                                return Result<SdkState, Failure<BindErrorKind>>.Ok(StateManager.State);
                            });
                    case UniversalSdkType.Apple:
                        return StateManager.Client.UserProfile
                            .BindingWithAppleIdAsync(
                                JsonConvert.DeserializeObject<UserAuthService.AppleLogin>(result.Data.Json)
                            ).ToObservable()
                            .ObserveOnMainThread()
                            .Select(reply =>
                            {
                                Debug.Log($"bind success, type: {type}");
                                StateManager.State.User.Apple = reply;
                                return Result<SdkState, Failure<BindErrorKind>>.Ok(StateManager.State);
                            });
                    default:
                        throw new Exception("bind type not supported");
                }
            }
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="mode">本地/远程</param>
        /// <returns></returns>
        public IObservable<SdkState> GetUserProfile(GetUserProfileMode mode = GetUserProfileMode.Remote)
        {
            // Local emits the cached State immediately; any other mode fetches the profile.
            switch (mode)
            {
                case GetUserProfileMode.Local:
                    return Observable.Return(StateManager.State);
                default:
                    // Requests the profile for every configured grant type and replaces State.User
                    // with the reply on the main thread; after 10 seconds the stream fails with a
                    // TimeoutException that is not caught here.
                    return StateManager.Client.UserProfile.GetUserProfileAsync(new UserAuthService
                                .GetUserProfileWhereInput
                            {
                                //第一次初始化的时候先传入准备进行绑定的账号类型
                                GrantTypes = StateManager.Config.GetAllGrantTypeKey()
                            }).ToObservable()
                        .ObserveOnMainThread()
                        .Select(reply =>
                        {
                            StateManager.State.User = User.From(reply);
                            Debug.Log($"[nativeUserInfo] refresh user profile, nativeUser is null: {StateManager.State.User.NativeUserInfo==null}");
                            return StateManager.State;
                        }).Timeout(TimeSpan.FromSeconds(10));
            }
        }

        public User GetUserInfo()
        {
            return StateManager.State.User;
        }

        //提供检查的功能
        public IObservable<IResult<UserAuthService.InspectResult,
            Failure<UserAuthService.InspectErrorKind>>> Inspect(UniversalSdkType type = UniversalSdkType.Unknown)
        {
            // Only Apple and Google are inspected; other types, Unknown included, throw
            // synchronously.
            if (type != UniversalSdkType.Apple && type != UniversalSdkType.Google)
            {
                throw new Exception("inspect type not supported");
            }

            return AgentLogin(type)
                .SelectMany(result =>
                {
                    // A native failure is the only Err this method emits; its Failure carries
                    // NativeClientError and the native code.
                    if (!result.IsOk())
                    {
                        return Observable.Return(
                            Result<UserAuthService.InspectResult,
                                Failure<UserAuthService.InspectErrorKind>>.Err(
                                new Failure<UserAuthService.InspectErrorKind>
                                {
                                    Error = UserAuthService.InspectErrorKind.NativeClientError,
                                    Exception = new NativeClientException()
                                    {
                                        ErrorCode = result.Error.errorCode,
                                        Reason = result.Error.message
                                    }
                                })
                        );
                    }

                    // The native credential JSON is deserialized into the type's argument class
                    // and sent to the matching inspect endpoint.
                    return (type switch
                            {
                                UniversalSdkType.Google => StateManager.Client.UserProfile.InspectWithGooglePlayAsync(
                                    JsonConvert.DeserializeObject<UserAuthService.GooglePlayLoginArgs>(result.Data.Json)
                                ),
                                UniversalSdkType.Apple => StateManager.Client.UserProfile.InspectWithAppleIdAsync(
                                    JsonConvert.DeserializeObject<UserAuthService.AppleLogin>(result.Data.Json)
                                ),
                                _ => throw new Exception("login type not supported")
                            }
                        ).ToObservable()
                        .ObserveOnMainThread()
                        .Select(Result<UserAuthService.InspectResult,
                            Failure<UserAuthService.InspectErrorKind>>.Ok)
                        .Catch<
                            IResult<UserAuthService.InspectResult, Failure<UserAuthService.InspectErrorKind>>,
                            ApiException<ErrorResponse>>(ex =>
                        {
                            // Both API errors and other exceptions are turned into Ok with
                            // InspectResult.Ok false, so a server rejection is not reported as
                            // Err.
                            Debug.Log($"inspect failed and got api exception, type: {type}");
                            return Observable.Return(
                                Result<UserAuthService.InspectResult, Failure<UserAuthService.InspectErrorKind>>.Ok(
                                    new UserAuthService.InspectResult()
                                    {
                                        Ok = false
                                    }));
                        }).Catch<IResult<UserAuthService.InspectResult, Failure<UserAuthService.InspectErrorKind>>,
                            Exception>(ex =>
                        {
                            Debug.Log($"bind failed and got unknown exception, type: {type}, e: {ex}");
                            Debug.LogException(ex);
                            return Observable.Return(
                                Result<UserAuthService.InspectResult, Failure<UserAuthService.InspectErrorKind>>.Ok(
                                    new UserAuthService.InspectResult()
                                    {
                                        Ok = false
                                    }));
                        });
                });
        }

        /// <summary>
        /// Guest, OneKey, BraroNia and BraroNiaMail renew a saved session by default. Every other
        /// type, BraroNiaPhone included, logs in afresh. Guest also stops after a failed renew
        /// instead of starting a new login.
        /// </summary>
        private LoginOptions GetDefaultLoginOptionsByLoginType(UniversalSdkType type)
        {
            var options = new LoginOptions();
            if (type is UniversalSdkType.Guest or UniversalSdkType.OneKey or UniversalSdkType.BraroNia
                or UniversalSdkType.BraroNiaMail)
            {
                options.Type = type;
                options.AutoRenew = true;
            }
            else
            {
                options.Type = type;
                options.AutoRenew = false;
            }

            if (type == UniversalSdkType.Guest)
            {
                options.DisableAutoLoginAfterAutoRenew = true;
            }

            return options;
        }

        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Login()
        {
            // Uses the configured default grant type, with that type's renew defaults.
            var defaultGrantTypeKey = StateManager.Config.GetDefaultGrantTypeKey();
            return Login(GetDefaultLoginOptionsByLoginType(defaultGrantTypeKey));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Login(UniversalSdkType type)
        {
            return Login(GetDefaultLoginOptionsByLoginType(type));
        }

        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Login(UniversalSdkType type, string extra)
        {
            var options = GetDefaultLoginOptionsByLoginType(type);
            options.Extra = extra;
            return Login(options);
        }

        //显式控制是否自动登录
        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Login(UniversalSdkType type, bool autoRenew)
        {
            // Only Type and AutoRenew are set; Extra stays empty and the other options keep their
            // defaults.
            return Login(new LoginOptions
            {
                Type = type,
                AutoRenew = autoRenew,
            });
        }

        /// <summary>
        /// 当前是否有sdk的登录凭证，一般情况下可以用作自动登录的依据
        /// </summary>
        /// <returns></returns>
        public bool HasSession()
        {
            // True only when the cached SdkState has a Session with a non-empty Token; a missing
            // cache or session counts as false.
            return !string.IsNullOrEmpty(Cache.GetSdkStateCache(StateManager.Core.Cache)?.Session?.Token);
        }

        /// <summary>
        /// 使用现有的Sdk凭证直接继续登录
        /// </summary>
        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Renew()
        {
            // Renews under the configured default grant type.
            return Renew(StateManager.Config.GetDefaultGrantTypeKey());
        }

        /// <summary>
        /// 使用现在的Sdk凭证直接继续登录
        /// </summary>
        ///
        /// <param name="loginType"></param>
        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Renew(UniversalSdkType loginType)
        {
            // Renews the cached session by fetching the user profile with it. It fails early as
            // Unauthenticated with no session, an empty token or a type mismatch, and as
            // NetworkUnavailable when offline. It retries listed server errors up to 3 times and
            // raises renew and login events on the way.
            var session = Cache.GetSdkStateCache(StateManager.Core.Cache)?.Session;
            if (session == null)
                return Observable.Return(
                    Result<SdkState, Failure<LoginErrorCode>>
                        .Err(new Failure<LoginErrorCode>
                        {
                            Error = LoginErrorCode.Unauthenticated,
                        })
                );

            var tokenLoginTypes = new List<UniversalSdkType>()
            {
                UniversalSdkType.BraroNia, UniversalSdkType.BraroNiaMail, UniversalSdkType.UsernamePassword, UniversalSdkType.Phone
            };
            // A session can be reused under the same type, or across BraroNia, BraroNiaMail,
            // UsernamePassword and Phone, which this list treats as interchangeable. Example: a
            // session made by Phone renews under Renew(BraroNia) but not under Renew(BraroNiaPhone).
            bool acceptLoginType =
                (session != null && session.LoginBy == loginType) ||
                (tokenLoginTypes.Contains(loginType) && tokenLoginTypes.Contains(session.LoginBy));
            // Example: a session with LoginBy Guest and a non-empty token renews under
            // Renew(Guest), but Renew(BraroNia) returns Unauthenticated.
            if (string.IsNullOrEmpty(session?.Token) || !acceptLoginType)
                return Observable.Return(
                    Result<SdkState, Failure<LoginErrorCode>>
                        .Err(new Failure<LoginErrorCode>
                        {
                            Error = LoginErrorCode.Unauthenticated,
                        })
                );

            // Captured now, so the handlers below update this State object and report through
            // these events.
            var state = StateManager.State;
            var events = StateManager.Events;


            //网络检查
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return Observable.Return(
                    Result<SdkState, Failure<LoginErrorCode>>
                        .Err(new Failure<LoginErrorCode>
                        {
                            Error = LoginErrorCode.NetworkUnavailable,
                            Description = Singleton<Localization>.Instance
                                .GetErrorCodeLocalization(LegacyErrCode.ConnectError, "")
                        })
                );


            // Example: configured types [Guest] become [Guest, BraroNiaMail, BraroNia]. The
            // request below sits in Defer, so each retry builds a new GetUserProfileAsync call.
            var autoRenewGrantTypesList = StateManager.Config.GetAllGrantTypeKey();

            // 包含 Guest 类型时 自动添加 BraroNia 和 BraroNiaMail 两种类型进行自动登录
            if (autoRenewGrantTypesList.Contains(UniversalSdkType.Guest))
            {
                if (!autoRenewGrantTypesList.Contains(UniversalSdkType.BraroNiaMail))
                {
                    autoRenewGrantTypesList.Add(UniversalSdkType.BraroNiaMail);
                }

                if (!autoRenewGrantTypesList.Contains(UniversalSdkType.BraroNia))
                {
                    autoRenewGrantTypesList.Add(UniversalSdkType.BraroNia);
                }
            }
            //走正常获取用户信息流程
            return Observable.Defer(() => StateManager.Client.UserProfile.GetUserProfileAsync(
                    new UserAuthService.GetUserProfileWhereInput
                    {
                        GrantTypes = autoRenewGrantTypesList
                    }
                ).ToObservable())
                .ObserveOnMainThread()
                .Select<UserAuthService.LoginReply, IResult<SdkState, Failure<LoginErrorCode>>>(reply =>
                {
                    // Success marks the state logged in and raises both a renew and a login
                    // success with the auto flag true, before CurrentLoginType and the agent's
                    // user id are set.
                    state.User = User.From(reply);
                    state.Status = LoginStatus.LoggedIn;
                    events.OnRenewResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>
                        .Ok(new AccountSuccessResult(state.Session.LoginBy, true)));
                    events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>
                        .Ok(new AccountSuccessResult(state.Session.LoginBy, true)));
                    state.CurrentLoginType = loginType;
                    //收集到账户日志使用
                    AccountStateManager.Instance.Core.AgentAdaptor.AgentHub.userInfo.SetUserId(reply.User.Id.ToString());
                    return Result<SdkState, Failure<LoginErrorCode>>.Ok(state);
                })
                .Timeout(TimeSpan.FromSeconds(10)) // 拉取用户个人信息超时后, 给与提示 客户端操作界面暴露刷新按钮
                .Catch<IResult<SdkState, Failure<LoginErrorCode>>, ApiException<ErrorResponse>>(
                    ex =>
                    {
                        // A ban stores the error details on State.User through HandleBanInfo.
                        var result = ex.ToLoginFailure();
                        if (result.Error == LoginErrorCode.PlayerHasBeenBanned)
                        {
                            state.User.HandleBanInfo(result.Details);
                        }

                        // TryRenewRetry throws for the listed codes; the throw leaves this
                        // handler, so the renew-failure event below is skipped and OnErrorRetry
                        // resubscribes.
                        if (result.Exception is ApiException<ErrorResponse> exResponse)
                        {
                            TryRenewRetry(exResponse.Result.Error, new[]
                            {
                                10005, //: "NetworkUnavailable"
                                100015, //: "InternalError"
                                10006, //: "Timeout"
                                10007, //: "ServiceUnavailable"
                                4, //: "AccessTokenTemporarilyDisabled
                                31 //: "HiveServer or Accessory route error"
                            });
                        }

                        // Codes that are not retried raise a renew failure with the mapped code
                        // and description, and the failure is returned as Err.
                        events.OnRenewResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>
                            .Err(new Failure<AccountFailResult>()
                            {
                                Error = new AccountFailResult(state.Session.LoginBy, true, (int)result.Error,
                                    result.Description),
                                Exception = ex,
                            }));
                        return Observable.Return<IResult<SdkState,Failure<LoginErrorCode>>>(
                            Result<SdkState, Failure<LoginErrorCode>>.Err(result)
                        );
                    })
                // 1秒后尝试，最大次数3次，只有AutoRenewRetryError才会重连
                .OnErrorRetry((AutoRenewRetryError error) => Debug.LogError(error), 3, TimeSpan.FromSeconds(1))
                .Catch<IResult<SdkState, Failure<LoginErrorCode>>, Exception>(ex =>
                {
                    // Reached by a TimeoutException from the 10-second limit, by a retry error
                    // after the retries run out, or by any other exception; it raises a renew
                    // failure with code 0 and returns UnExpectError.
                    Debug.LogError(ex);
                    events.OnRenewResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>
                        .Err(new Failure<AccountFailResult>()
                        {
                            Error = new AccountFailResult(state.Session.LoginBy, true, 0, string.Empty),
                            Exception = ex,
                        }));
                    return Observable.Return(
                        Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>()
                        {
                            Error = LoginErrorCode.UnExpectError,
                            Description = LoginErrorCode.InternalError.Localize(),
                            Exception = ex,
                        })
                    );
                });
        }

        /// <summary>
        /// Throws AutoRenewRetryError when errorCode is listed in codes. Example: 10006 throws and
        /// triggers a retry; 10001 returns and the failure is handled normally.
        /// </summary>
        private static void TryRenewRetry(int errorCode, int[] codes)
        {
            if (codes.Contains(errorCode))
            {
                throw new AutoRenewRetryError();
            }
        }

        /// <summary>
        /// PrepareLogin reports whether one-key login can run; true hands off to OneKeyAuth.Login,
        /// false yields NativeClientError, which StartLogin turns into a webview login.
        /// </summary>
        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> TryOneKeyLogin(LoginOptions options)
        {
            return OneKeyAuth.PrepareLogin().ObserveOnMainThread()
                .SelectMany(ret =>
                {
                    if (ret)
                    {
                        return OneKeyAuth.Login(options);
                    }

                    return Observable.Return(
                        Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>
                            {Error = LoginErrorCode.NativeClientError}));
                }).ObserveOnMainThread();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public IObservable<IResult<SdkState, Failure<LoginErrorCode>>> Login(LoginOptions options)
        {
            // Fills missing options: a null Type becomes the default grant type, and a null
            // AutoRenew comes from the chosen type's defaults.
            var type = options.Type ?? StateManager.Config.GetDefaultGrantTypeKey();
            var autoRenew = options.AutoRenew ?? GetDefaultLoginOptionsByLoginType(type).AutoRenew.Value;

            var extra = options.Extra ?? "";
            Debug.Log($"Login start, type: {type}");
            var adaptor = StateManager.Core.AgentAdaptor;

            // With auto-renew on and a cached token, the session is renewed under a loading
            // window; without either, a fresh login starts directly.
            return (autoRenew && HasSession()
                    ? AddLoadingUi(Renew(type))
                        .Do(result =>
                        {
                            // An Unauthenticated renew failure shows no toast, since it only means
                            // a fresh login follows or the session is cleared.
                            if (result.IsOk() || result.Error.Error != LoginErrorCode.Unauthenticated)
                            {
                                result.ShowUINotification();
                            }
                        }).SelectMany(x =>
                        {
                            // AfterRenew sees only the renew result; it runs before a fallback
                            // login begins.
                            if (options.AfterRenew != null)
                            {
                                options.AfterRenew(x.IsOk());
                            }

                            if (x.IsOk())
                            {
                                return Observable.Return(
                                    Result<SdkState, Failure<LoginErrorCode>>.Ok(StateManager.State));
                            }

                            // Example: a Guest renew that fails with Unauthenticated calls
                            // ExternalLogout and returns the failure; with NetworkUnavailable it
                            // returns the failure and keeps the state.
                            if (options.DisableAutoLoginAfterAutoRenew)
                            {
                                // 只有需要重新登录时收到ee-0001错误
                                if (x.Error.Error == LoginErrorCode.Unauthenticated)
                                {
                                    StateManager.ExternalLogout();
                                }

                                return Observable.Return(x);
                            }

                            return StartLogin();
                        })
                    : StartLogin()
                ).Do(x =>
                {
                    // After a success the static OnLogout is attached once. Unauthenticated or
                    // UnExpectError failures log out the native account agent; other failures
                    // leave it alone.
                    if (x.IsOk())
                    {
                        adaptor.AgentHub.Callback.onLogout -= OnLogout;
                        adaptor.AgentHub.Callback.onLogout += OnLogout;
                        return;
                    }

                    if (x.Error.Error == LoginErrorCode.Unauthenticated ||
                        x.Error.Error == LoginErrorCode.UnExpectError)
                    {
                        adaptor.AgentHub.Account.callLogout("");
                    }
                });

            // Runs after a native logout that follows a successful login. It clears the account
            // state, detaches itself and shows the localised success toast. Static, so every
            // login's delegate is equal and the remove before each add keeps one subscription.
            static void OnLogout(SdkAgent agent)
            {
                var result = (true,
                    Singleton<Localization>.Instance.GetNetLocalization("cloudsave/logout_success",
                        "退出登录成功"));
                AccountStateManager.Instance.Logout();
                AccountStateManager.Instance.Core.AgentAdaptor.AgentHub.Callback.onLogout -= OnLogout;
                Singleton<LogHelper>.Instance.Log($"Logout end {result}");
                CommonUiUtil.ShowMsg(AccountSdkController.ShowLoadingTransformParent,
                    result.Item2);
                CommonUiUtil.HideLoadingWindow(AccountSdkController.ShowLoadingTransformParent);
            }

            // Shows the loading window before the stream runs and hides it in Do, so it is hidden
            // only when an item arrives, not when the stream fails.
            IObservable<T> AddLoadingUi<T>(IObservable<T> reactiveStream)
            {
                if (!options.DisableLoadingScreen)
                    CommonUiUtil.ShowLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent, 15, "");
                return reactiveStream.Do(_ =>
                {
                    if (!options.DisableLoadingScreen)
                        CommonUiUtil.HideLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent);
                });
            }

            // 授权成功过程中, 无需提示错误
            IObservable<IResult<SdkState, Failure<LoginErrorCode>>> StartLogin()
            {
                // Guards against a type that is still Unknown after the defaults, then routes by
                // type: BraroNia family, Guest, or a native agent login.
                if (type == UniversalSdkType.Unknown)
                {
                    throw new Exception("invalid grantType config");
                }

                // A type the state manager does not accept returns InvalidArgument with a
                // localized description, without touching any agent.
                if (!AccountStateManager.Instance.AcceptLoginType(type))
                {
                    return Observable.Return(
                        Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>
                        {
                            Error = LoginErrorCode.InvalidArgument,
                            Description = Singleton<Localization>.Instance.GetNetLocalization(
                                "cloudsave/config_not_support_loginType", "暂时不支持此账号类型进行登录")
                        })
                    );
                }

                // BraroNia-family types never use AgentLogin here: one-key login when it is
                // accepted for that type, otherwise the webview login UI.
                if (new List<UniversalSdkType>()
                    {
                        UniversalSdkType.BraroNiaMail,
                        UniversalSdkType.BraroNia,
                        UniversalSdkType.BraroNiaPhone
                    }.Contains(type))
                {
                    return Observable.Return(AccountStateManager.Instance.AcceptOneKeyLoginType(type))
                        .ObserveOnMainThread()
                        .SelectMany(isOneKeyLoginEnable =>
                        {
                            if (isOneKeyLoginEnable)
                            {
                                if (!options.DisableLoadingScreen)
                                    CommonUiUtil.ShowLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent,
                                        15, "");
                                return TryOneKeyLogin(options)
                                    .Do(result =>
                                    {
                                        if (!options.DisableLoadingScreen)
                                            CommonUiUtil.HideLoadingWindow<object>(
                                                AccountSdkController.ShowLoadingTransformParent);

                                        // Native one-key outcomes (cancel, switch, platform
                                        // unsupported, NativeClientError) and Unauthenticated show
                                        // no toast; every success and other failure does.
                                        if (result.IsOk() || result.Error?.Error != LoginErrorCode.Unauthenticated &&
                                            result.Error?.Error != LoginErrorCode.NativeClientError &&
                                            result.Error?.Error != LoginErrorCode.NativeClientCancel &&
                                            result.Error?.Error != LoginErrorCode.NativeClientSwitchLoginType &&
                                            result.Error?.Error != LoginErrorCode.PlatformNotSupport)
                                        {
                                            result.ShowUINotification();
                                        }
                                    })
                                    .SelectMany(onekeyResult =>
                                    {
                                        //切换别的登录方式，不显示任何信息
                                        if (!onekeyResult.IsOk() && onekeyResult.Error.Error !=
                                            LoginErrorCode.NativeClientCancel)
                                            return SwitchWebviewLogin();
                                        // Any one-key failure except NativeClientCancel opens the
                                        // webview login UI. Example: PlatformNotSupport shows no
                                        // toast and then opens the password login view.
                                        return Observable.Return(onekeyResult);
                                    })
                                    .Finally(() =>
                                    {
                                        // Hides the loading window again when the stream ends or
                                        // is disposed, which also covers failures that bypassed
                                        // the Do.
                                        if (!options.DisableLoadingScreen)
                                            CommonUiUtil.HideLoadingWindow<object>(
                                                AccountSdkController.ShowLoadingTransformParent);
                                    });
                            }

                            // With one-key login not accepted for this type, the webview login UI
                            // is used directly.
                            return SwitchWebviewLogin();
                        });
                }

                if (!options.DisableLoadingScreen)
                    CommonUiUtil.ShowLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent, 15,
                        "");

                // Guest logs in with device credentials; on success the guest id is cached, and a
                // toast shows for every outcome.
                if (type == UniversalSdkType.Guest)
                {
                    return LoginAsGuest()
                        .Do(result =>
                        {
                            if (result.IsOk())
                            {
                                var loginResult = result.Unwrap();
                                // Stores the server's guest id for this distro, so the next guest
                                // login sends it back as BraroNiaGuestId.
                                Cache.SaveGuestId(StateManager.Core.Cache, StateManager.Core.Context.DistroId,
                                    loginResult.User.NativeUserInfo.Id.ToString());
                            }

                            result.ShowUINotification();
                        })
                        .Finally(() =>
                        {
                            if (!options.DisableLoadingScreen)
                                CommonUiUtil.HideLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent);
                        });
                }

                // With auto-renew off, any cached session is revoked before a new native login.
                if (!autoRenew && HasSession())
                {
                    StateManager.Client.UserProfile.RevokeLatestSessionOrDefault();
                }

                // Native login for other types; an Unauthenticated failure shows no toast, and the
                // loading window closes in Finally.
                return LoginByAgent()
                    .Do(result =>
                    {
                        if (result.IsOk() || result.Error.Error != LoginErrorCode.Unauthenticated)
                        {
                            result.ShowUINotification();
                        }
                    })
                    .Finally(() =>
                    {
                        if (!options.DisableLoadingScreen)
                            CommonUiUtil.HideLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent);
                    });
            }

            // 界面登录
            IObservable<IResult<SdkState, Failure<LoginErrorCode>>> SwitchWebviewLogin()
            {
                // Shows the account view with the password login UI and completes with the first
                // outcome: closing either view yields Cancelled, and a login result is mapped to
                // SdkState or to its error code.
                return Observable.Create<IResult<SdkState, Failure<LoginErrorCode>>>(observer =>
                {
                    // The first outcome, or the caller's unsubscribe, removes all three listeners.
                    var detached = false;
                    // Guarded by a flag, so the first outcome and the later dispose together
                    // remove the listeners only once.
                    void Detach()
                    {
                        if (detached) return;
                        detached = true;
                        EventSystem.RemoveListener(NewUIEventEnum.CloseCloudSaveView, OnViewClosed);
                        EventSystem.RemoveListener(NewUIEventEnum.CloseLoginView, OnViewClosed);
                        SdkEvents.LoginResultAction -= CallbackOnLoginAction;
                    }

                    void OnViewClosed()
                    {
                        Detach();
                        observer.OnNext(
                            Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>
                            {
                                Error = LoginErrorCode.Cancelled,
                            }));
                        observer.OnCompleted();
                    }

                    // Copies the failure's code, details and description; a success returns the
                    // shared StateManager.State.
                    void CallbackOnLoginAction(IResult<AccountSuccessResult, Failure<AccountFailResult>> loginResult)
                    {
                        // 注销web登录事件
                        Detach();

                        // 构造IResult返回结果
                        var result = loginResult.IsOk()
                            ? Result<SdkState, Failure<LoginErrorCode>>.Ok(StateManager.State)
                            : Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>
                            {
                                Error = (LoginErrorCode)loginResult.Error.Error.ErrCode,
                                Details = loginResult.Error.Details,
                                Description = loginResult.Error.Description
                            });
                        observer.OnNext(result);
                        observer.OnCompleted();
                    }

                    // Listeners are attached before the view opens, so a close or result raised
                    // while it opens is still caught.
                    EventSystem.AddListener(NewUIEventEnum.CloseCloudSaveView, OnViewClosed);
                    EventSystem.AddListener(NewUIEventEnum.CloseLoginView, OnViewClosed);
                    SdkEvents.LoginResultAction += CallbackOnLoginAction;

                    var sdkFacade = AccountSdkUIFacade.GetAccountSdkUIFacade();
                    sdkFacade.ShowView();
                    sdkFacade.ShowPasswordLoginUI();
                    return Disposable.Create(Detach);
                });
            }

            // The credential is JSON holding the device UniqueId and the guest id cached for this
            // distro, which the guest branch saves after each success.
            IObservable<IResult<SdkState, Failure<LoginErrorCode>>> LoginAsGuest()
            {
                // 额外取设备指纹
                string guestExtra = JsonConvert.SerializeObject(new
                {
                    UniqueId = StateManager.Core.Context.UniqueId,
                    BraroNiaGuestId = Cache.GetGuestId(StateManager.Core.Cache,
                        StateManager.Core.Context.DistroId)
                });
                return LoginWithCredential(type, guestExtra);
            }

            IObservable<IResult<SdkState, Failure<LoginErrorCode>>> LoginByAgent()
            {
                // A native failure raises a login-failure event with NativeClientError plus the
                // native code and message, and returns the same kind; a success sends the native
                // JSON as the credential.
                return AgentLogin(type, extra)
                    .SelectMany(result =>
                    {
                        if (!result.IsOk())
                        {
                            UnityEngine.Debug.Log("login failed, native error: " + result.Error.errorCode);
                            AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult,
                                Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>
                            {
                                Error = new AccountFailResult(type, false,
                                    (int)LoginErrorCode.NativeClientError, string.Empty,
                                    result.Error.errorCode.ToString(),
                                    result.Error.message)
                            }));
                            return Observable.Return(Result<SdkState, Failure<LoginErrorCode>>.Err(new Failure<LoginErrorCode>()
                                {
                                    Error = LoginErrorCode.NativeClientError,
                                    Exception = new NativeClientException()
                                    {
                                        ErrorCode = result.Error.errorCode,
                                        Reason = result.Error.message,
                                    }
                                })
                            );
                        }

                        Debug.Log($"send login request, type: {type}");
                        Debug.Log("send login request");
                        return LoginWithCredential(type, result.Unwrap().Json);
                    });
            }

            IObservable<IResult<SdkState, Failure<LoginErrorCode>>> LoginWithCredential(UniversalSdkType loginType,
                string credential)
            {
                // Forwards the credential login result unchanged and raises a login event for it:
                // success, an API error with its server code, message and details, or
                // InternalError for any other exception.
                return StateManager.Client.UserAuth.LoginByCredential(loginType, credential)
                    .Do(loginResult =>
                    {
                        if (loginResult.IsOk())
                        {
                            StateManager.Events.OnLoginResultAction(Result<AccountSuccessResult,
                                Failure<AccountFailResult>>
                                .Ok(new AccountSuccessResult(loginType, false)));
                        }
                        else
                        {
                            var exResponse = loginResult.Error.Exception as ApiException<ErrorResponse>;
                            if (exResponse is not null)
                            {
                                StateManager.Events.OnLoginResultAction(Result<AccountSuccessResult,
                                    Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>()
                                {
                                    Error = new AccountFailResult(loginType, false,
                                        exResponse.Result.Error, exResponse.Result.Msg),
                                    Description = loginResult.Error.Description,
                                    Details = exResponse.Result.Errordetails,
                                    Exception = exResponse
                                }));
                            }
                            else
                            {
                                AccountStateManager.Instance.Events.OnLoginResultAction(Result<AccountSuccessResult,
                                    Failure<AccountFailResult>>.Err(new Failure<AccountFailResult>()
                                {
                                    Error = new AccountFailResult(loginType, false,
                                        (int)LoginErrorCode.InternalError, "unknown exception"),
                                    Description = loginResult.Error.Description,
                                    Exception = loginResult.Error.Exception
                                }));
                                Debug.LogError(new { StateManager.Client.UserAuth.BaseUrl });
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// With isNeedWarning true, a localized confirm dialog decides; only confirm logs out all
        /// accounts and runs onLogout, while cancel does nothing.
        /// </summary>
        public void Logout(Action onLogout = null, bool isNeedWarning = true)
        {
            if (isNeedWarning)
            {
                var waringText = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/I_mul_tip6", "警告");
                var message = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/confirm_logout", "确定退出登录？");
                var confirmText = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/confirm", "确定");
                var cancelText = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/cancel", "取消");
                CommonUiUtil.ShowDialogWindow(AccountSdkController.ShowLoadingTransformParent, waringText, message,
                    (confirmText, () =>
                    {
                        AccountSdkController.LogoutAll();
                        onLogout?.Invoke();
                    }), (cancelText, null));
            }
            else
            {
                AccountSdkController.LogoutAll();
                onLogout?.Invoke();
            }
        }

        /// <summary>
        /// Returns at once when a phone is already known. Otherwise it refreshes the phone from the
        /// server, and when it is still empty shows the phone-verify view and completes only when
        /// that view reports done.
        /// </summary>
        public IObservable<IResult<SdkState, Failure<VerifyErrorKind>>> VerifyPhoneNumber()
        {
            if (!string.IsNullOrEmpty(StateManager.State.User.Phone))
            {
                return Observable.Return<IResult<SdkState, Failure<VerifyErrorKind>>>(Result<SdkState,
                    Failure<VerifyErrorKind>>.Ok(StateManager.State));
            }

            //因为此时是刷新玩家信息，所以不需要区分用户类型，当玩家选择切换登录方式的时候，这部分会被重新判断
            var grantTypeList = StateManager.Config.GetAllGrantTypeKey();
            // BraroNia is added so the profile request includes that account type.
            if (!grantTypeList.Contains(UniversalSdkType.BraroNia))
            {
                grantTypeList.Add(UniversalSdkType.BraroNia);
            }
            // Only Phone is copied from the reply; the rest of State.User stays as it was, and the
            // request times out after 10 seconds.
            var result = StateManager.Client.UserProfile.GetUserProfileAsync(
                new UserAuthService.GetUserProfileWhereInput
                {
                    GrantTypes = grantTypeList
                }
            ).ToObservable()
                .ObserveOnMainThread()
                .Select(reply =>
                {
                    StateManager.State.User.Phone = reply.User.Phone;
                    Debug.Log($"[nativeUserInfo] refresh user profile, nativeUser is null: {StateManager.State.User.NativeUserInfo==null}");
                    return Result<SdkState, Failure<VerifyErrorKind>>.Ok(StateManager.State);
                }).Timeout(TimeSpan.FromSeconds(10));
            // TimeoutException is caught first, since the general Exception catch after it would
            // also match it.
            return result
                .Catch<IResult<SdkState, Failure<VerifyErrorKind>>, TimeoutException>(
                    e =>
                    {
                        Debug.LogError("[VerifyPhoneNumber] get user profile timeout: " +
                                       e.Message);
                        return Observable.Return(
                            Result<SdkState, Failure<VerifyErrorKind>>.Err(new Failure<VerifyErrorKind>
                            {
                                Error = VerifyErrorKind.Timeout,
                            })
                        );
                    })
                .Catch<IResult<SdkState, Failure<VerifyErrorKind>>, Exception>(
                    e =>
                    {
                        Debug.LogError("[VerifyPhoneNumber] get user profile error: " +
                                       e.Message);
                        return Observable.Return(
                            Result<SdkState, Failure<VerifyErrorKind>>.Err(new Failure<VerifyErrorKind>
                            {
                                Error = VerifyErrorKind.UnExpected,
                            })
                        );
                    })
                .SelectMany(state =>
                {
                    // A failed profile request is the answer; it asks for no phone.
                    if (!state.IsOk())
                        return Observable.Return(state);
                    //当信息不足触发玩家绑定手机号码的操作
                    return string.IsNullOrEmpty(StateManager.State.User.Phone)
                        ? Observable.Create<IResult<SdkState, Failure<VerifyErrorKind>>>(
                                observer =>
                                {
                                    // Opens the verify view and emits Ok only from its completion
                                    // callback; disposing this subscription does not close the
                                    // view.
                                    var facade = AccountSdkUIFacade.GetAccountSdkUIFacade();
                                    facade.ShowView();
                                    facade.ShowCommonPhoneVerifyView(() =>
                                    {
                                        // 此时信息足够，状态无效
                                        observer.OnNext(Result<SdkState, Failure<VerifyErrorKind>>.Ok(
                                            StateManager
                                                .State));
                                        observer.OnCompleted();
                                    });
                                    return Disposable.Empty;
                                })
                            .SubscribeOnMainThread()
                        : Observable.Return<IResult<SdkState, Failure<VerifyErrorKind>>>(
                            Result<SdkState, Failure<VerifyErrorKind>>.Ok(StateManager
                                .State));
                })
                .TakeUntilDestroy(StateManager.Core.AgentAdaptor.AgentHub)
                .DefaultIfEmpty(
                    Result<SdkState, Failure<VerifyErrorKind>>.Err(new Failure<VerifyErrorKind>
                    {
                        Error = VerifyErrorKind.Exit,
                    }));
        }

        /// <summary>
        /// Converts the enum to its name and uses the string overload.
        /// </summary>
        public void SwitchLanguage(SystemLanguage languageStr)
        {
            SwitchLanguage(languageStr.ToString());
        }

        /// <summary>
        /// Maps alternate names onto the I2 language names used by the server config: both
        /// simplified-Chinese spellings become Chinese and Arabic becomes ArabicEgypt.
        /// </summary>
        public void SwitchLanguage(string languageStr)
        {
            if (languageStr == "ChineseSimplified")
            {
                languageStr = "Chinese";
            }

            if (languageStr == "Chinese (Simplified)")
            {
                languageStr = "Chinese";
            }

            // 服务端的语言配置 需要与I2中的一致
            if (languageStr == "Arabic")
            {
                languageStr = "ArabicEgypt";
            }

            // When I2 has no such language, the device's system language is used instead; GameLang
            // below still receives the mapped name.
            LocalizationManager.CurrentLanguage = LocalizationManager.HasLanguage(languageStr, true, true, true)
                ? languageStr
                : Application.systemLanguage.ToString();
            // Null during Bootstrap's first call, so the context language is written only on later
            // calls.
            if (StateManager != null)
            {
                StateManager.Core.Context.GameLang = languageStr;
            }
        }

        /// <summary>
        /// Shows a short toast on the shared loading parent set in the constructor.
        /// </summary>
        public void ShowMsg(string msg)
        {
            CommonUiUtil.ShowMsg(AccountSdkController.ShowLoadingTransformParent, msg);
        }

        /// <summary>
        /// The show and hide helpers return this so calls can be chained.
        /// </summary>
        public AccountSdk ShowUiView()
        {
            AccountSdkUIFacade.GetAccountSdkUIFacade().ShowView();
            return this;
        }

        /// <summary>
        /// 直接进入到账户管理界面
        /// </summary>
        /// <returns></returns>
        public AccountSdk ShowAccountData()
        {
            // Opens the account management page through the data button's own click path.
            AccountSdkUIFacade.GetAccountSdkUIFacade().ClickDataBtn();
            return this;
        }

        public AccountSdk ShowCloudInfo()
        {
            return ShowCloudSaveInfo();
        }

        /// <summary>
        /// 设置Canvas层级
        /// </summary>
        /// <returns></returns>
        public AccountSdk SetCanvasSortingOrder(int order)
        {
            // Sets the sorting order on the Canvas of the cloud-save canvas object, which decides
            // what it draws over.
            AccountSdkUIFacade.GetCloudSaveCanvas().GetComponent<Canvas>().sortingOrder = order;
            return this;
        }

        public AccountSdk ShowCloudSaveInfo()
        {
            AccountSdkUIFacade.GetAccountSdkUIFacade().ClickInfoBtn();
            return this;
        }

        /// <summary>
        /// 隐藏右下角（悬浮球和公告按钮）
        /// </summary>
        /// <returns></returns>
        public AccountSdk HideUIRightBottom()
        {
            AccountSdkUIFacade.GetAccountSdkUIFacade().HideRightBottom();
            return this;
        }

        /// <summary>
        /// 显示右下角（悬浮球和公告按钮）
        /// </summary>
        /// <returns></returns>
        public AccountSdk ShowUIRightBottom()
        {
            AccountSdkUIFacade.GetAccountSdkUIFacade().ShowRightBottom();
            return this;
        }

        /// <summary>
        /// 显示右下角用户信息按钮
        /// </summary>
        /// <returns></returns>
        public void ShowAccountInformationBtn()
        {
            // Returns quietly when no UI facade exists; otherwise toggles the account information
            // button.
            var sdk = AccountSdkUIFacade.GetAccountSdkUIFacade();
            if (sdk == null)
            {
                return;
            }

            sdk.AccountInformationBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// 隐藏右下角用户信息按钮
        /// </summary>
        /// <returns></returns>
        public void HideAccountInformationBtn()
        {
            var sdk = AccountSdkUIFacade.GetAccountSdkUIFacade();
            if (sdk == null)
            {
                return;
            }

            sdk.AccountInformationBtn.gameObject.SetActive(false);
        }

        public AccountSdk HideUiView()
        {
            AccountSdkUIFacade.GetAccountSdkUIFacade().HideView();
            return this;
        }
    }
}
