/*
 * Manages the privacy-agreement flow for the game: it fetches agreement data through an
 * AgreementClient, checks it, caches it and a grant flag under persistentDataPath, and decides
 * whether to show the consent popup. Init or InitWithCommonHttpClient sets the cache paths and
 * returns an unstarted Task<PrivacyResult>; TryFetchData then checks the network, HandleHasNetWork
 * retries FetchData, and the success or failure handlers end in CompleteGrantTask, which starts
 * that task. The popup's agree and refuse handlers also complete it. Callers should set the
 * AgreementClient before init, because FetchData and GetIpByPdns both read it. Cache paths are
 * static and empty until an init method runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Threading;
using CoreKit;
using CoreKit.Agent;
using CoreKit.Config;
using UnityEngine;
using UnityEngine.Networking;
using BraroNia.Common.UI;
using BraroNia.Agreement.V1;
using BraroNia.Common.Utils;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using BraroNia.Webview;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Security;
using Debug = UnityEngine.Debug;
using UniRx;
using System.Threading.Tasks;

namespace BraroNia.Privacy
{
    public class PrivacyViewManager : MonoBehaviour
    {
        private static string PRIVACY_CACHE_PATH = "";
        /// <summary>
        /// Error id shown in the failure dialog and used as a localized text id: 7 by default or
        /// after a parse error, 12 on timeout, 13 on an API error, 15 when that API error wraps an
        /// authentication failure, and 14 for any other exception.
        /// </summary>
        private int error_Code = 7;
        private static string GRANT_STATE_PATH = string.Empty;
        private static string PRIVACY_DIRECTORY = string.Empty;
        private string GATEWAY_PRIVACY = $"http://api-gateway.example/Agreement/Agreements";
        private string m_distroId = string.Empty;
        private string m_privacyJson = string.Empty;
        /// <summary>
        /// Holds the HTTP status code from an API failure; when set, FetchFailNoUseCache shows it
        /// instead of error_Code.
        /// </summary>
        private string apiErrorCode = string.Empty;
        /// <summary>
        /// Static, so a value set through SetRetryTimes applies to every later HandleHasNetWork
        /// loop on any instance.
        /// </summary>
        private static int retryTimes = 2;
        private bool _isNeedLoading = true;
        /// <summary>
        /// Seconds allowed for one agreement request before the Rx Timeout turns it into the
        /// timeout branch of FetchData.
        /// </summary>
        public int timeOut = 9;
        public bool Inited { get; private set; } = false;
        /// <summary>
        /// True only once agreement data is in m_privacyJObject; the getters and the show methods
        /// refuse to work until then.
        /// </summary>
        public bool HasReady { get; private set; } = false;
        private static PrivacyViewManager m_instance = null;
        /// <summary>
        /// Created unstarted by the init methods; starting it runs a lambda that returns
        /// m_privacyResult as it stands at that moment, which is how results reach awaiting
        /// callers.
        /// </summary>
        private Task<PrivacyResult> m_task;
        private PrivacyResult m_privacyResult;
        private JObject m_privacyJObject;
        private static Action onRetryFinish;
        /// <summary>
        /// Unstarted task that FetchData awaits; it is started from the Rx Finally, so FetchData
        /// resumes only after one of the success or catch branches has filled fetchData.
        /// </summary>
        private static Task<CommonDataResult> fetchTask;
        private static CommonDataResult fetchData;
        /// <summary>
        /// Pending or finished PDNS lookup, started only by InitWithCommonHttpClient when usePDns
        /// is set; read later only if it has completed.
        /// </summary>
        private Task<List<string>> pdnsIP;
        
        private void Awake()
        {
            // Adds the certificate callback only when none is registered, so a handler already
            // installed elsewhere is left in place.
            if (ServicePointManager.ServerCertificateValidationCallback == null || ServicePointManager.ServerCertificateValidationCallback.GetInvocationList()?.Length == 0)
            {
                // The callback accepts a server certificate only when there are no SSL policy
                // errors at all.
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) =>
                {
                    return sslPolicyErrors == SslPolicyErrors.None;
                };
            }
            
            // Awake runs during AddComponent in the Instance getter, so m_instance is already
            // assigned when that getter returns.
            m_instance = this;
            DontDestroyOnLoad(this);
        }

        public static PrivacyViewManager Instance
        {
            get
            {
                // Lazily builds a persistent GameObject carrying this component and the native
                // bridge the locale and popup code rely on.
                if (m_instance == null)
                {
                    var go = new GameObject { name = "PrivacyComponent" };
                    go.AddComponent<PrivacyViewManager>(); 
                    go.AddComponent<PrivacyNativeBridge>(); 
                }                  
                return m_instance;
            }
        }

        #region 获取数据相关

        /// <summary>
        /// 返回隐私JObject 
        /// </summary>
        public JObject GetAssetJObject()
        {
            if (HasReady == false)
            {
                Debug.LogError("中台 隐私模块 行为：GetAssetJObject Reason:还未获取到隐私数据!");
                return null;
            }

            return m_privacyJObject;
        }

        public string GetAuthorizedPrivacyJson()
        {
            var ret = "";
            if (HasReady == false)
            {
                Debug.LogError("中台 隐私模块 行为：GetAuthorizedPrivacyJson Reason:还未获取到隐私数据!");
                return ret;
            }

            // Keeps only entries whose isAuthorized parses as true and serializes them as a JSON
            // array; with none authorized an empty string is returned. A value that bool.Parse
            // cannot read throws here.
            var authorizedEntries = m_privacyJObject["agreements"].ToList().Where(x => bool.Parse(x["isAuthorized"].ToString())).ToList();
            if (authorizedEntries.Count > 0)
            {
                ret = JsonConvert.SerializeObject(authorizedEntries);
            }

            return ret;
        }

        #endregion


        #region 流程相关

        /// <summary>
        /// 主动获取并更新隐私数据
        /// </summary>
        /// <returns></returns>
        public Task<PrivacyResult> Init()
        {
            // Paths must be set before anything else, since the cache and grant-state methods read
            // these statics.
            PRIVACY_DIRECTORY = Path.Combine(Application.persistentDataPath, "Privacy");
            PRIVACY_CACHE_PATH = Path.Combine(Application.persistentDataPath, "Privacy/cache.txt");
            GRANT_STATE_PATH = Path.Combine(Application.persistentDataPath, "Privacy/grant_state.txt");
            
            // The task is created but not started; CompleteGrantTask starts it once, so callers
            // awaiting it wait until the flow ends.
            m_task = new Task<PrivacyResult>((() => { return m_privacyResult; }));

            // When the channel turns the feature off, the task completes with true at once and no
            // data is fetched.
            if (CheckIsEnabled() == false)
            {
                Debug.Log("隐私V2 在当前渠道配置已关闭！如需开启请前往中台配置面板勾选 ShowPrivacyPolicy 开关！");
                HasReady = false;
                CompleteGrantTask(true, "隐私V2 在当前渠道配置已关闭！如需开启请前往中台配置面板勾选 ShowPrivacyPolicy 开关！");

                return m_task;
            }

            Debug.Log("隐私V2功能 在当前渠道配置已开启！如需关闭请前往中台配置面板取消勾选 ShowPrivacyPolicy 开关！");

            // When the distro id is empty, this completes the task with false and nothing is
            // fetched.
            if (CheckIsInited())
            {
                TryFetchData();
            }

            return m_task;
        }

        private bool CheckIsEnabled()
        {
            return SdkConfigManager.gameConfig.Distro.AdditionalRules.ShowPrivacyPolicy;
        }

        private async Task<List<string>> GetIpByPdns()
        {
            try
            {
                // Looks up the resolver by reflection so this code compiles without a hard
                // reference; if the assembly or type is absent the lookup fails, the exception is
                // logged, and null is returned.
                var resolverType = Assembly.Load("com.braronia.rpc.Runtime").GetType("SafeDNSResolver");
                if (resolverType != null)
                {
                    var resolveMethod = resolverType.GetMethod("Resolve", BindingFlags.Static | BindingFlags.Public);
                    if (resolveMethod != null)
                    {
                        // Resolves the host of the agreement client's base address, so
                        // agreementClient must be set first; otherwise the access throws inside
                        // this try and the method returns null.
                        var taskObj = resolveMethod.Invoke(null, new object[] { agreementClient._httpClient.BaseAddress.Host });
                        // Only a Task<IPAddress[]> return is awaited; any other return type, or an
                        // empty result, falls through to null.
                        if (taskObj is Task<IPAddress[]> task)
                        {
                            var result = await task;
                            if (result != null && result.Length > 0)
                            {
                                var ipList = new List<string>();
                                foreach (var ip in result) ipList.Add(ip.ToString());
                                return ipList;
                            }
                        }
                    }
                    else Debug.LogError("The method doesn't exist");
                }
                else Debug.LogError("The class doesn't exist");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private bool CheckIsUsePDNS()
        {
            return SdkConfigManager.gameConfig.Distro.BuildConfig.usePDns;
        }
        
        /// <summary>
        /// 使用业务层的HttpClientToken去获取隐私数据
        /// </summary>
        /// <returns></returns>
        public Task<PrivacyResult> InitWithCommonHttpClient()
        {
            PRIVACY_DIRECTORY = Path.Combine(Application.persistentDataPath, "Privacy");
            PRIVACY_CACHE_PATH = Path.Combine(Application.persistentDataPath, "Privacy/cache.txt");
            GRANT_STATE_PATH = Path.Combine(Application.persistentDataPath, "Privacy/grant_state.txt");
            
            m_task = new Task<PrivacyResult>((() => { return m_privacyResult; }));
            
            // This first call only probes the config: if reading it throws, the user sees a
            // quit-only dialog and the task completes with false.
            try
            {
                CheckIsEnabled();
            }
            catch (Exception e)
            {
                Debug.Log("隐私V2 游戏配置解析错误");
                CommonUIUtils.ShowWindowOneButton(LocalizeManager.Instance.GetLocalTextById(5), LocalizeManager.Instance.GetLocalTextById(8), LocalizeManager.Instance.GetLocalTextById(4), () => { Application.Quit(); });
                CompleteGrantTask(false, "游戏配置解析错误");
                HasReady = false;
                return m_task;
            }

            if (CheckIsEnabled() == false)
            {
                Debug.Log("隐私V2 在当前渠道配置已关闭！如需开启请前往中台配置面板勾选 ShowPrivacyPolicy 开关！");
                // When the feature is off, the task completes with true and HasReady stays false,
                // so the show methods will refuse to open.
                CompleteGrantTask(true, "隐私V2 无法在Eidtor下的Android 平台测试，请知悉！默认通过！");
                HasReady = false;

                return m_task;
            }

            if (CheckIsUsePDNS())
            {
                // The lookup is started without being awaited; its result is only used to add a
                // detail to the failure dialog.
                pdnsIP = GetIpByPdns();
            }
            Debug.Log("隐私V2功能 在当前渠道配置已开启！如需关闭请前往中台配置面板取消勾选 ShowPrivacyPolicy 开关！");
            TryFetchData();
            return m_task;
        }
        public AgreementClient agreementClient;
        /// <summary>
        /// Must be called before either init method, because FetchData calls AgreementsGetAsync on
        /// this client.
        /// </summary>
        public void SetCommonHttpClient(AgreementClient agreementClient)
        {
            this.agreementClient = agreementClient;
        }

        /// <summary>
        /// 是否需要使用隐私内部自带的Loading界面
        /// </summary>
        /// <param name="isNeedLoading"></param>
        public void IsNeedLoading(bool isNeedLoading=true)
        {
            _isNeedLoading = isNeedLoading;
        }

        private void DoLoading(bool state)
        {
            // When a caller has turned the built-in loading screen off with IsNeedLoading(false),
            // both showing and hiding are skipped.
            if (!_isNeedLoading)
                return;
            
            if (state)
                LoadingManager.Instance.Show();
            else
                LoadingManager.Instance.Hide();
        }
        
        /// <summary>
        /// Async void entry point, also used by the retry buttons of the failure dialogs. It clears
        /// the error state left by a previous attempt. If Unity reports no reachability,
        /// NetworkCheck is given time to wait for a connection before the flow is treated as
        /// offline.
        /// </summary>
        private async void TryFetchData()
        {
            DoLoading(true);
            error_Code = 7;
            apiErrorCode = string.Empty;
            if (!CheckNetWork())
            {
                if (await NetworkCheck() == false)
                    HandleNoNetWork();
                else
                    HandleHasNetWork();
            }
            else
                HandleHasNetWork();
        }
        
        private bool _hasFocus;
        /// <summary>
        /// Feeds NetworkCheck, whose 10-second wait only counts time while the app has focus.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            _hasFocus = hasFocus;
        }

        /// <summary>
        /// 主动拉起弹窗
        /// </summary>
        public void ShowPopWindow(int sortingOrder = Int16.MaxValue, Action cb = null)
        {
            if (HasReady == false)
            {
                Debug.LogError("中台 隐私模块 行为：ShowPopWindow Reason:还未获取到隐私数据!");
                return;
            }
            
            PrivacyPopWindow.Instance.Show(CommonUIUtils.GetSDKCanvas().transform, sortingOrder,cb);
        }

        public void SetHyperLinkColor(Color color)
        {
            PrivacyPopWindow.Instance.SetHyperLinkColor(color);
        }
        /// <summary>
        /// 主动拉起隐私政策界面
        /// </summary>
        public void ShowPrivacyPage(int sortingOrder = Int16.MaxValue, Action cb = null)
        {
            if (HasReady == false)
            {
                Debug.LogError("中台 隐私模块 行为：ShowPrivacyPage Reason:还未获取到隐私数据!");
                return;
            }
            
            PrivacySumWindow.Instance.Show(transform, sortingOrder, cb);
        }

        /// <summary>
        /// 关闭弹窗
        /// </summary>
        public void Close()
        {
        }
        #endregion
        
        /// <summary>
        /// 设置重试次数
        /// </summary>
        /// <param name="times"></param>
        /// <param name="cb"></param>
        public void SetRetryTimes(int times,Action cb)
        {
            // Takes effect on the next HandleHasNetWork run; a value of 0 or less skips the fetch
            // loop, and the flow goes straight to failure handling.
            retryTimes = times;
            onRetryFinish += cb;
        }
        
        #region 内部实现
        private async Task<CommonDataResult> FetchData()
        {
            fetchTask = new Task<CommonDataResult>(() => { return fetchData; });
            // The request result is marshalled to the main thread and limited to timeOut seconds.
            // Do records success only when an Id is present. The Catch handlers are tried in order
            // (timeout, API error, any other exception), and each sets error_Code and fetchData
            // and then returns an empty AgreementInfo so the sequence ends normally.
            await agreementClient.AgreementsGetAsync().ToObservable().ObserveOnMainThread().Timeout(TimeSpan.FromSeconds(timeOut)).Do(agreementInfo =>
                    {
                        if (agreementInfo != null && !string.IsNullOrEmpty(agreementInfo.Id))
                        {
                            m_privacyJson = JsonConvert.SerializeObject(agreementInfo);
                            Debug.Log("获取到隐私数据：" + m_privacyJson);
                            fetchData.isOK = true;
                            fetchData.extra = m_privacyJson;
                        }
                        else
                        {
                            m_privacyJson = "";
                            fetchData.isOK = false;
                            fetchData.extra = m_privacyJson;
                        }
                    })
                .Catch((TimeoutException e) =>
                {
                    Debug.Log($"隐私模块 获取到隐私数据超时，超时时间：{timeOut}");
                    m_privacyJson = "";
                    error_Code = 12;
                    fetchData.isOK = false;
                    fetchData.extra = "12";
                    return Observable.Return(new AgreementInfo());
                })
                .Catch((ApiException<ErrorResponse> e) =>
                {
                    error_Code = 13;
                    
                    // An API exception whose inner-inner exception is an AuthenticationException
                    // is reported as code 15 instead of 13.
                    if(e.InnerException?.InnerException is System.Security.Authentication.AuthenticationException)
                    {
                        error_Code = 15;
                        Debug.LogError("获取隐私数据失败 证书校验异常！");
                    }
                    Debug.LogException(e);
                    
                    m_privacyJson = "";
                    fetchData.isOK = false;
                    // The status code is also stored in apiErrorCode, which replaces the numeric
                    // error code in the failure dialog text.
                    fetchData.extra = e.StatusCode.ToString();
                    apiErrorCode = e.StatusCode.ToString();

                    Debug.LogError("获取隐私数据失败 API异常！");
                    return Observable.Return(new AgreementInfo());
                })
                .Catch((Exception e) =>
                {
                    error_Code = 14;
                    Debug.LogException(e);
                    m_privacyJson = "";
                    fetchData.isOK = false;
                    fetchData.extra = "";
                    Debug.LogError("获取隐私数据失败 未知异常！");
                    return Observable.Return(new AgreementInfo());
                }).Finally(() =>
                {
                    // Finally runs after both success and error paths, and it is what releases the
                    // await on fetchTask below.
                    if (fetchTask != null && !fetchTask.IsCompleted) fetchTask.Start();
                });
                
            await fetchTask;
            return fetchData;
        }
        private void FetchDataSyncAndroid()
        {
            var jsonData = PrivacyNativeBridge.Instance.GetPrivacyJson();
            m_privacyJson = jsonData;
            Debug.Log("获取到安卓的隐私配置:\n" + jsonData);
            if (string.IsNullOrEmpty(jsonData))
            {
                Debug.Log("[中台] 获取到安卓的隐私配置为空,请检查是否没有设置安卓的隐私启动Activity");
                fetchData.isOK = false;
            }
            else
            {
                try
                {
                    m_privacyJObject = JObject.Parse(m_privacyJson);
                    fetchData.isOK = true;
                }
                catch (Exception e)
                {
                    Debug.Log("[中台] 从安卓原生解析隐私数据错误！");
                }
            }

            fetchData.extra = m_privacyJson;
            if (fetchTask != null && !fetchTask.IsCompleted)
            {
                fetchTask.Start();
            }
        }

        private bool CheckIsInited()
        {
            // A non-empty distro id is the only requirement; otherwise the task completes with
            // false and Inited stays false.
            if (string.IsNullOrEmpty(GetDistroId()) == false)
            {
                Inited = true;
                return true;
            }
            else
            {
                Inited = false;
                CompleteGrantTask(false, "隐私初始化失败");
                return false;
            }
        }

        private string GetDistroId()
        {
            m_distroId = GameConfigParse.GetDistroId();
            if (string.IsNullOrEmpty(m_distroId))
                Debug.LogError("获取到的m_distroId为空，请检查游戏配置");
            return m_distroId;
        }

        public string GetLocalArea()
        {
            return PrivacyNativeBridge.Instance.GetLocaleIdentifier();
        }

        private string GetGameVersion()
        {
            return Application.version;
        }

        private string GetGameLanguage()
        {
            // Produces values like "en_US": the two-letter language of the current culture, then
            // the native locale identifier.
            return $"{CultureInfo.CurrentCulture.TwoLetterISOLanguageName}_{GetLocalArea()}";
        }

        private bool CheckNetWork()
        {
            // This only checks Unity's reachability flag, not a real connection; NetworkCheck adds
            // an HTTP probe.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                return true;
            }

            Debug.LogError($"no network, Application.internetReachability is :{Application.internetReachability.ToString()}");
            return false;
        }

        public async Task<bool> NetworkCheck()
        {
            // Two limits apply. elapsedTime grows only while the app has focus and stops the loop
            // at 10 seconds. realTimeOut always grows and stops it at 30 seconds. So a focused app
            // makes at most 20 probes at 0.5-second steps, and an unfocused one up to 60.
            float timeout = 10f;       // 最大等待时间
            float checkInterval = 0.5f; // 检查间隔
            float elapsedTime = 0f;    // 已过去的时间
            float realTimeOut = 0f;

            while (elapsedTime < timeout && realTimeOut < 30)
            {
                await Task.Delay((int)(checkInterval * 1000));
                if (_hasFocus)
                    elapsedTime += checkInterval; 
                realTimeOut += checkInterval;
                
                bool result = await CheckInternetConnection();
                Debug.Log($"Internet Reachable: {result}");
                if (result)
                    return true;
                // Even when the probe fails, the wait ends as soon as Unity reports any
                // reachability.
                if (Application.internetReachability != NetworkReachability.NotReachable)
                    return true;
            }

            // On timeout the answer falls back to Unity's reachability flag alone.
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        async Task<bool> CheckInternetConnection()
        {
            string url = "https://captive.apple.com/";
            bool isReachable = false;
            // Probes a fixed HTTPS URL with a 10-second request timeout; only a Success result
            // counts as reachable.
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.timeout = 10; // Timeout for the request

            try
            {
                var operation = request.SendWebRequest();
                // Polls the operation with Task.Yield instead of awaiting it, returning control
                // each frame until the request finishes.
                while (!operation.isDone)
                {
                    Debug.Log("Task Yield");
                    await Task.Yield();
                    Debug.Log("Task Yield2");
                }

                if (request.result == UnityWebRequest.Result.Success)
                {
                    isReachable = true;
                }
                else
                {
                    Debug.LogError($"Network error: {request.error}");
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Exception while checking internet connection: {e.Message}");
            }
            finally
            {
                // Disposed in finally so the request is released on success, on error and on
                // exception.
                request.Dispose();
            }

            return isReachable;
        }

        
        private CancellationTokenSource cancellationTokenSource;
        private WebViewClient _webViewClient;
        void OnDestroy()
        {
            if (cancellationTokenSource != null)
            {
                // Cancelling here aborts the 3-second retry delay in HandleHasNetWork, which then
                // returns without completing the grant task.
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            }
        }

        private async void HandleHasNetWork()
        {
            CommonDataResult ret = new CommonDataResult();

            cancellationTokenSource = new CancellationTokenSource();
            
            // Each failed attempt is followed by a 3-second wait, including the last one. With the
            // default of 2 and both attempts failing, the sequence is fetch, wait, fetch, wait,
            // then failure handling.
            for (int i = 0; i < retryTimes; i++)
            {
                ret = await FetchData();
                Debug.Log($"当前第{i}次尝试拉取数据,结果" + ret.isOK);
                if (ret.isOK)
                    break;
                else
                {
                    Debug.LogError("失败,等待3S后重试");
                    try
                    {
                        await Task.Delay(TimeSpan.FromSeconds(3), cancellationTokenSource.Token);
                    }
                    catch (TaskCanceledException)
                    {
                        Debug.Log("FetchPrivacyTask cancelled");
                        return;
                    }
                }
            }

            // Stops the flow if play mode has ended during the awaits, so no UI is shown
            // afterwards.
            if (Application.isPlaying==false)
            {
                Debug.Log("Privacy Application is not playing, return");
                return;
            }
            
            DoLoading(false);
            if (ret.isOK)
            {
                // A successful fetch still counts as a failure when ValidityCheck rejects the
                // JSON.
                if (ValidityCheck())
                {
                    HandleFetchSuccess();
                }
                else
                    HandleFetchFail();
            }
            else
                HandleFetchFail();
        }

        /// <summary>
        /// 校验拉取到的隐私数据
        /// </summary>
        /// <returns></returns>
        private bool ValidityCheck()
        {
            bool ret = true;
            try
            {
                // The data is valid only if it parses as a JSON object with a non-empty
                // modalConfig; a parse error also resets error_Code to 7.
                var reader = JObject.Parse(m_privacyJson);  
                var modalConfig = reader?["modalConfig"];
                if (modalConfig == null || string.IsNullOrEmpty(modalConfig.ToString()))
                {
                    Debug.LogError("拉取到的隐私数据json中，不含有modalConfig字段的数据"+m_privacyJson);
                    ret = false;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("解析隐私数据异常"+m_privacyJson);
                error_Code = 7;
                ret = false;
            }

            return ret;
        }
        
        void HandleFetchFail()
        {
            // A stored grant of true lets the player in using cached data; without it the user
            // gets the retry-or-quit dialog.
            if (GetLocalGrantState())
            {
                Debug.Log("本地存在隐私授权缓存，允许进入游戏");
                CheckClientSwitch();
                return;
            }
            FetchFailNoUseCache();
        }

        private string GetLastOctetOfIP(List<string> pdnsIP)
        {
            try
            {
                if (pdnsIP != null && pdnsIP.Count > 0)
                {
                    return pdnsIP.First().Split('.').Last();
                }
            }
            catch
            {
                // ignored
            }
            return string.Empty;
        }

        private void FetchFailNoUseCache()
        {
            var message = error_Code.ToString();
            if (!string.IsNullOrEmpty(apiErrorCode))
            {
                message = apiErrorCode;
            }

            // The resolution is awaited on the main thread, so only one that has finished is read;
            // blocking here on a pending one would never finish.
            if (pdnsIP != null && pdnsIP.IsCompleted)
            {
                if (pdnsIP.Result?.Count > 0)
                {
                    message = message + " " + GetLastOctetOfIP(pdnsIP.Result);
                }
            }
            
            CommonUIUtils.ShowWindowTwoButton(
                LocalizeManager.Instance.GetLocalTextById(5),
                LocalizeManager.Instance.GetLocalTextById(error_Code) + message,
                LocalizeManager.Instance.GetLocalTextById(6),
                LocalizeManager.Instance.GetLocalTextById(4),
                () => { TryFetchData(); },
                () => { Application.Quit(); });
        }


        private void FetchFailUseCache()
        {
            var cachePrivacy = GetCachePrivacy();

            if (cachePrivacy == null)
            {
                CommonUIUtils.ShowWindowOneButton(
                    LocalizeManager.Instance.GetLocalTextById(3),
                    LocalizeManager.Instance.GetLocalTextById(1),
                    LocalizeManager.Instance.GetLocalTextById(4),
                    () => { Application.Quit(); });
                CompleteGrantTask(false, "network error");
                return;
            }

            m_privacyJObject = JObject.Parse(cachePrivacy);
            ShowPopWindow();
        }


        private void CheckClientSwitch()
        {
            bool needValid = false;
            if (needValid)
            {
                SaveLocalGrantState(false);
                ShowPopWindow();
                return;
            }

            // With a cached copy the data becomes available through the getters; without one
            // HasReady stays false, but the task still completes with true because consent was
            // stored earlier.
            var cachePrivacy = GetCachePrivacy();
            if (cachePrivacy == null)
                HasReady = false;
            else
            {
                HasReady = true;
                m_privacyJObject = JObject.Parse(cachePrivacy);
            }

            CompleteGrantTask(true, "no fetch data but has agree privacy and client do not need pop state:" + needValid);
        }

        /// <summary>
        /// Single exit point of the flow: it hides loading, stores the result, and starts m_task
        /// only if it has not completed, so later calls cannot run it again.
        /// </summary>
        private void CompleteGrantTask(bool isagree, string extra)
        {
            DoLoading(false);
            m_privacyResult.isOK = isagree;
            m_privacyResult.extra = extra;

            if (m_task != null && !m_task.IsCompleted)
            {
                m_task.Start();
            }
        }

        private void HandleFetchSuccess()
        {
            HasReady = true;
            // When the agreement changed and the modal is enabled, the stored grant is reset to
            // false and the popup is shown. When it is unchanged but consent was never given, the
            // popup is also shown. Only unchanged data with a stored grant completes at once with
            // true.
            if (CheckIfPopWindowNet())
            {
                SaveLocalGrantState(false);
                ShowPopWindow();
                return;
            }

            if (!CheckIfPopWindowLocal())
            {
                ShowPopWindow();
                return;
            }
            CompleteGrantTask(true, "");
        }

        private bool CheckIfPopWindowLocal()
        {
            return GetLocalGrantState();
        }

        private bool CheckIfPopWindowNet()
        {
            bool ret = false;
            
            // Also stores the parsed data in m_privacyJObject, which the getters and the popup
            // read.
            m_privacyJObject = JObject.Parse(m_privacyJson);
            var modalConfig = JObject.Parse(m_privacyJObject["modalConfig"].ToString());

            var cachePrivacy = GetCachePrivacy();
            if (string.IsNullOrEmpty(cachePrivacy) == false)
            {
                try
                {
                    // Any difference in the id between the cached and fresh data counts as a new
                    // agreement. For example, cache id "a" and fresh id "b" with modalVisible true
                    // returns true. An unreadable cache is treated the same way.
                    if (JObject.Parse(cachePrivacy)["id"]?.ToString() != m_privacyJObject?["id"]?.ToString())
                    {
                        ret = true;
                    }
                }
                catch (Exception e)
                {
                    ret = true;
                    Debug.Log("隐私 缓存的隐私配置可能出现了问题。进行覆盖");
                }
            }
            else
                ret = true;

            // The fresh data overwrites the cache before returning, so the next launch compares
            // against this version.
            SetCachePrivacy();
            
            return bool.Parse(modalConfig["modalVisible"].ToString()) && ret;
        }

        void HandleNoNetWork()
        {
            // Offline with a stored grant, the player continues on cached data; otherwise the user
            // can only retry or quit.
            if (GetLocalGrantState())
            {
                CheckClientSwitch();
                return;
            }

            CommonUIUtils.ShowWindowTwoButton(
                LocalizeManager.Instance.GetLocalTextById(5),
                LocalizeManager.Instance.GetLocalTextById(1),
                LocalizeManager.Instance.GetLocalTextById(6),
                LocalizeManager.Instance.GetLocalTextById(4),
                () => { TryFetchData(); },
                () => { Application.Quit(); });
        }
        #endregion

        #region 缓存相关
        public string GetCachePrivacy()
        {
            // Returns null when the file is missing, including before an init method has set the
            // path, since the path is then empty.
            if (File.Exists(PRIVACY_CACHE_PATH))
            {
                return System.IO.File.ReadAllText(PRIVACY_CACHE_PATH);
            }
            else
            {
                Debug.Log($"缓存路径{PRIVACY_CACHE_PATH}未获取到隐私的缓存，可能是第一次安装");
                return null;
            }
        }

        internal void SetCachePrivacy()
        {
            if (!Directory.Exists(PRIVACY_DIRECTORY))
            {
                Directory.CreateDirectory(PRIVACY_DIRECTORY);
            }

            // Writes m_privacyJson as it stands, so it must hold the freshly fetched data when
            // this runs.
            System.IO.File.WriteAllText(PRIVACY_CACHE_PATH, m_privacyJson);
        }

        private void SaveLocalGrantState(bool isAgree)
        {
            if (!Directory.Exists(PRIVACY_DIRECTORY))
            {
                Directory.CreateDirectory(PRIVACY_DIRECTORY);
            }

            // Stores the flag as "True" or "False", the text form that GetLocalGrantState reads
            // back with bool.Parse.
            File.WriteAllText(GRANT_STATE_PATH, isAgree.ToString());
        }

        internal bool GetLocalGrantState()
        {
            bool ret;
            if (File.Exists(GRANT_STATE_PATH))
            {
                try
                {
                    // Unreadable contents count as not granted instead of throwing.
                    ret = bool.Parse(File.ReadAllText(GRANT_STATE_PATH));
                }
                catch (Exception e)
                {
                    ret = false;
                }
            }
            else
            {
                Debug.Log($"缓存路径{GRANT_STATE_PATH}未获取到隐私的缓存，可能是第一次安装或者清除了数据！");
                return false;
            }

            return ret;
        }
        #endregion

        #region 隐私回调
     
        internal void OnRefuseBtnClick()
        {
            // Refusing stores false, completes the task with false, then quits the application.
            SaveLocalGrantState(false);
            CompleteGrantTask(false, "");
            Application.Quit();
        }

        internal void OnAgreeBtnClick()
        {
            // Agreeing stores true before completing the task, so the next launch can skip the
            // popup if the agreement id is unchanged.
            SaveLocalGrantState(true);
            CompleteGrantTask(true, "");
            AgentHub.Instance.Special.callPrivacyAgree();
        }
        #endregion

        #region 第三方平台支持
        /// <summary>
        /// Stores the client that other code reads back through GetWebviewClient; this class does
        /// not use it otherwise.
        /// </summary>
        public void SetWebClient(WebViewClient webViewClient)
        {
            _webViewClient = webViewClient;
        }
        
        public WebViewClient GetWebviewClient()
        {
            return _webViewClient;
        }
        #endregion

    }
}
