/*
 * Builds the SDK's shared runtime state and wraps several backend service clients behind
 * observables and tasks. The constructor must run first: it fills Context, Cache, GameConfig and
 * the HTTP Client, registers the log, JSON and data helpers, and builds the web view client.
 * EnsureInitialized then pulls the distro setting from the server, may disable password
 * registration, and may switch the distro id for a blend distro. Each service client is created
 * lazily on first use over the one HttpClient taken from Client, so all requests share its
 * endpoint and certificate policy. The static helpers at the end compare two DateTime values by
 * day and by week.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Announcement.V1;
using BraroNia.Configurator.V1;
using BraroNia.GiftCode.V1;
using BraroNia.Questionnaire.V1;
using BraroNia.Services.Core.Errors;
using BraroNia.Services.Core.Libs;
using BraroNia.ServerTime.V1;
using CoreKit.Agent;
using CoreKit.Config;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using BraroNia.Webview;
using Debug = UnityEngine.Debug;

namespace BraroNia.Services.Core
{
    /// <summary>
    /// Holds one game's SDK context, cache and HTTP client, and exposes each backend call as an
    /// observable of a result value or as a task.
    /// </summary>
    public class BraroNiaServiceCore
    {
        public SdkContext Context { get; set; }
        public SdkCache Cache { get; set; }
        public BraroNiaSdkHttpClient Client { get; set; }
        public AgentAdaptor AgentAdaptor { get; set; }
        /// <summary>
        /// Base address for the HTTP client; its host suffix also picks the environment tag sent in
        /// the constructor.
        /// </summary>
        private string Endpoint { get; set; }
        internal GameConfig GameConfig { get; set; }
        // Provide shared service clients
        private AnnouncementClient Announcement;

        /// <summary>
        /// A null or malformed endpoint makes the Uri parse throw before any property is set. After
        /// that, the order matters: Context, Cache and the web view read config, and Client is
        /// built last, once the certificate policy is settled.
        /// </summary>
        public BraroNiaServiceCore(string endpoint, string language, GameConfig config)
        {

            EnvironmentDisplay.Init(EnvironmentDisplay.Instance._waterMarkTextConfig);
            // The tag depends only on the raw host suffix, not on a dot-separated label:
            // "api.example.com" gives "Production" and "api.example.net" gives "Development".
            var waterInfo = new WaterInfo()
            {
                tag = new Uri(endpoint).Host.EndsWith("com") ? "Production" : "Development",
            };
            CoreKit.Agent.AgentHub.Instance.Callback.OnEnvironmentTagChanged(waterInfo);
            Endpoint = endpoint;
            // The version falls back to Application.version only when config.Version is null or
            // empty.
            Context = SdkContext.From(config.Distro.Id, language,
                                      string.IsNullOrEmpty(config.Version)? Application.version : config.Version, config.Id, config.Distro.DeliveryPlatform);
            AgentAdaptor = new AgentAdaptor();
            GameConfig = config;
            // The same GameConfig object is also stored in the static SdkConfigManager.gameConfig,
            // so later changes made through GameConfig, such as those in EnsureInitialized, are
            // visible there too, and a second instance replaces it.
            SdkConfigManager.gameConfig = config;
            Cache = new SdkCache(config.Id);
            LogHelper.Instance.Init(new ConcreteLog(), false);
            LogHelper.IsShowLog = true;
            JsonHelper.Instance.Inject(new NewtonsoftJson());
            var dataAgent = new ConcreteDataFileAgent();
            DataHelper.Instance.Init(dataAgent, dataAgent, false);
            SetWebViewDefaultSetting(config);
            // The default is CheckCertificateRevocation. An appParams entry named CAPolicy
            // replaces it only when Enum.TryParse accepts the text, which in this overload is
            // case-sensitive and also accepts numeric strings; any other value is ignored.
            var caPolicy = RPC.RPCClient.CertificateValidationPolicy.CheckCertificateRevocation;
            if (config.Distro.BuildConfig.appParams.TryGetValue("CAPolicy", out var policy) &&
                Enum.TryParse(policy, out RPC.RPCClient.CertificateValidationPolicy parsedPolicy))
            {
                Debug.Log("caPolicy:" + parsedPolicy.ToString());
                caPolicy = parsedPolicy;
            }
            // Every lazily created service client below reuses this client's HttpClient.
            Client = new BraroNiaSdkHttpClient(Endpoint, config.Distro.BuildConfig.usePDns, caPolicy); 
        }

        /// <summary>
        /// Sets the web view's orientation and screen size, builds its user agent from the distro
        /// rules, ids and app version, and stores the new client in WebViewClient.
        /// </summary>
        private void SetWebViewDefaultSetting(GameConfig config)
        {
            // Orientation is read once, at construction; anything WebViewClient.IsLandscape
            // rejects becomes PortraitAuto.
            var gameOrientation = GameOrientation.LandscapeAuto;
            if (!WebViewClient.IsLandscape(Screen.orientation)) {
                gameOrientation = GameOrientation.PortraitAuto;
            }

            // capacity takes the longer screen side and size the shorter, whatever the
            // orientation: a 1920x1080 screen and a 1080x1920 screen both give capacity 1920 and
            // size 1080.
            var capacity = Screen.width >= Screen.height ? Screen.width : Screen.height;
            var size = Screen.width >= Screen.height ? Screen.height : Screen.width;
            WebViewClient.SetGameOrientationAndSize(gameOrientation, capacity, size);

            // Suffixes are appended in a fixed order, each with a leading space. For example,
            // distro id "d1", game id "g1", app version "2.0" and no complex password rule give "
            // Crwv/1.0.2 CRDistroId/d1 CRGameId/g1 CRAppVersion/2.0".
            var platform = " Crwv/1.0.2";
            if (config.Distro.AdditionalRules.UseComplexPasswordCheck)
            {
                platform += " ComplexPassword";
            }

            if (!string.IsNullOrEmpty(config.Distro.Id))
            {
                platform += " CRDistroId/" + config.Distro.Id;
            }

            if (!string.IsNullOrEmpty(config.Id))
            {
                platform += " CRGameId/" + config.Id;
            }

            platform += " CRAppVersion/" + Application.version;
            var webViewClient = new WebViewClient(new WebviewSetting {
                OpenPdns = config.Distro.BuildConfig.usePDns,
                IsShowToolBar = true,
                IsFullScreen = true,
                IsShowSpinnerWhileLoading = true,
                UserAgent = platform,
            });
            webViewClient.OnJSMessageReceived += OnJsMessageReceived;
            WebViewClient = webViewClient;
        }

        /// <summary>
        /// Only a Path exactly equal to "close" (case-sensitive) has an effect, and it closes the
        /// view that sent the message; any other path is ignored.
        /// </summary>
        private void OnJsMessageReceived(WebViewClient webView, WebViewClient.JSMessage message)
        {
            if (message.Path.Equals("close"))
            {
                Debug.Log("received close webview message");
                webView.Close();
            }
        }

        /// <summary>
        /// Assigned by SetWebViewDefaultSetting during construction, so it is set once the
        /// constructor returns.
        /// </summary>
        public WebViewClient WebViewClient { get; internal set; }

        /// <summary>
        /// Await this after construction and before reading the registration flags or
        /// Context.DistroId. SyncDistroSetting does not throw, so when the request fails, a default
        /// DistroSetting decides whether registration gets disabled.
        /// </summary>
        public async Task EnsureInitialized()
        {
            var settingResult = await SyncDistroSetting();
            
            if (!settingResult.AllowNewPlayer)
            {
                // Only a grant whose Type is "Password" and whose runtime type is
                // PasswordAuthGrantType is changed. The null-conditional chain and the as cast
                // leave registration untouched when the distro, its grant list or such a grant is
                // missing.
                var passwordAuthGrantType = GameConfig.Distro?.GrantTypes?.Find(grantType =>
                    grantType.Type == "Password") as PasswordAuthGrantType;
                if (passwordAuthGrantType != null)
                {
                    passwordAuthGrantType.AllowRegister.Disabled = true;
                    passwordAuthGrantType.AllowRegister.DisabledWarning = settingResult.NewPlayerDenyMessage;
                }
            }

            // The agent must be ready before its channel id is read below.
            await AgentAdaptor.EnsureInitialized();
            // For a blend distro, the agent's channel id selects a sub-distro. On a match, both
            // GameConfig and Context take that sub-distro's id; an unknown channel leaves both ids
            // unchanged.
            if (GameConfig.Distro.IsBlendDistro())
            {
                var channelId = AgentAdaptor.AgentHub.callGetChannelId();
                if (GameConfig.Distro.SubDistroInfos.TryGetValue(channelId, out var channel))
                {
                    GameConfig.Distro.Id = channel.Id;
                    Context.DistroId = channel.Id;
                }
            }
        }
        
        /// <summary>
        /// Creates one AnnouncementClient on the first call, with an empty base URL over the shared
        /// HttpClient, and returns the same instance afterwards.
        /// </summary>
        AnnouncementClient GetAnnouncementClient()
        {
            if (this.Announcement == null)
            {
                this.Announcement = new AnnouncementClient("", this.Client.Client.AsHttpClient());
            }
            return this.Announcement;
        }

        /// <summary>
        /// Get system announcements
        /// </summary>
        /// <returns>Get a list of announcements.</returns>
        public IObservable<IResult<List<AnnouncementOpenAPIModel>, Failure<FetchAnnouncementsErrorKind>>> FetchAnnouncements(DateTimeOffset serverTime)
        {
            // Each subscription sends a new request. An announcement is kept only when serverTime
            // lies in its window: AvailableSince at or before it, and AvailableUntil absent or at
            // or after it. With serverTime 10:00, one running 09:00–10:00 is kept and one starting
            // at 10:30 is dropped.
            return Observable.Create<IResult<List<AnnouncementOpenAPIModel>, Failure<FetchAnnouncementsErrorKind>>>(
                observer =>
                {
                    GetAnnouncementClient().AnnouncementsAsync().ContinueWith(resp =>
                    {
                        switch (resp.Status)
                        {
                            case TaskStatus.RanToCompletion:
                                var announcements = resp.Result
                                    .Where(x => x.AvailableSince <= serverTime && (!x.AvailableUntil.HasValue || x.AvailableUntil >= serverTime))
                                    .ToList();
                                observer.OnNext(Result<List<AnnouncementOpenAPIModel>, Failure<FetchAnnouncementsErrorKind>>.Ok(announcements));
                                observer.OnCompleted();
                                break;
                            // A faulted task passes its AggregateException into the Failure as
                            // InternalError; the UnknownError branch below runs only when
                            // Exception is null.
                            case TaskStatus.Faulted:
                                if (resp.Exception != null)
                                {
                                    observer.OnNext(Result<List<AnnouncementOpenAPIModel>, Failure<FetchAnnouncementsErrorKind>>.Err(
                                        new Failure<FetchAnnouncementsErrorKind> {
                                            Error = FetchAnnouncementsErrorKind.InternalError,
                                            Exception = resp.Exception
                                        }));
                                    observer.OnCompleted();
                                    break;
                                }
                                observer.OnNext(Result<List<AnnouncementOpenAPIModel>, Failure<FetchAnnouncementsErrorKind>>.Err(
                                    new Failure<FetchAnnouncementsErrorKind> {
                                        Error = FetchAnnouncementsErrorKind.UnknownError
                                    }));
                                observer.OnCompleted();
                                break;
                            // Apart from RanToCompletion and Faulted, the only status a finished
                            // task can have is Canceled, which is just logged here.
                            default:
                                Debug.LogError(resp.Status);
                                break;
                        }
                    });
                    return Disposable.Empty;
                });
        }

        #region Configurator
        ConfiguratorClient Configurator { get; set; }
        /// <summary>
        /// Same lazy single-instance pattern as GetAnnouncementClient.
        /// </summary>
        ConfiguratorClient GetConfiguratorClient()
        {
            if (this.Configurator == null)
            {
                this.Configurator = new ConfiguratorClient("", this.Client.Client.AsHttpClient());
            }
            return this.Configurator;
        }
        
        /// <summary> Get remote custom configuration </summary>
        public IObservable<IResult<T, Failure<FetchConfigurationsErrorKind>>> FetchServerDynamicConfig<T>()
            where T: class
        {
            // Parses the server's Configurations string as JSON into T, one request per
            // subscription. Reading resp.Result rethrows a failed request as an
            // AggregateException, which the inner generic catch reports as UnknownError. Malformed
            // JSON raises JsonReaderException, which is not a JsonSerializationException, so it
            // also lands in UnknownError; only mapping failures become JsonSerializationError.
            return Observable.Create<IResult<T, Failure<FetchConfigurationsErrorKind>>>(
                observer =>
                {
                    try
                    {
                        GetConfiguratorClient().ConfigurationsGetAsync().ContinueWith(resp =>
                        {
                            try
                            {
                                var config = JsonConvert.DeserializeObject<T>(resp.Result.Configurations);
                                observer.OnNext(Result<T, Failure<FetchConfigurationsErrorKind>>.Ok(config));
                                observer.OnCompleted();
                            }
                            catch (JsonSerializationException e)
                            {
                                observer.OnNext(Result<T, Failure<FetchConfigurationsErrorKind>>.Err(
                                    new Failure<FetchConfigurationsErrorKind> {
                                        Error = FetchConfigurationsErrorKind.JsonSerializationError,
                                        Exception = e
                                    }));
                                observer.OnCompleted();
                            }
                            catch (Exception e)
                            {
                                observer.OnNext(Result<T, Failure<FetchConfigurationsErrorKind>>.Err(
                                    new Failure<FetchConfigurationsErrorKind> {
                                        Error = FetchConfigurationsErrorKind.UnknownError,
                                        Exception = e
                                    }));
                                observer.OnCompleted();
                            }
                        });
                    }
                    catch (ApiException<ErrorResponse> e)
                    {
                        observer.OnNext(Result<T, Failure<FetchConfigurationsErrorKind>>.Err(
                            new Failure<FetchConfigurationsErrorKind>
                            {
                                Error = FetchConfigurationsErrorKind.InternalError,
                                Exception = e
                            }));
                        observer.OnCompleted();
                    }
                    catch (Exception e)
                    {
                        observer.OnNext(Result<T, Failure<FetchConfigurationsErrorKind>>.Err(
                            new Failure<FetchConfigurationsErrorKind>
                            {
                                Error = FetchConfigurationsErrorKind.UnknownError,
                                Exception = e
                            }));
                        observer.OnCompleted();
                    }
                    
                    return Disposable.Empty;
                });
        }
        #endregion
        
        /// <summary>
        /// Posts an empty body to the relative path "Distro/Setting" on the shared client. Any
        /// status other than 200, including other 2xx codes, and any exception are logged as
        /// warnings and yield a new DistroSetting, so the method does not throw to its caller.
        /// </summary>
        public async Task<DistroSetting> SyncDistroSetting()
        {
            try
            {
                var res = await Client.Client.AsHttpClient().PostAsync("Distro/Setting", new StringContent(""));
                if (res.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    Debug.LogWarning($"SyncDistroSetting failed: {res.StatusCode}");
                    return new DistroSetting();
                }
                Debug.Log($"SyncDistroSetting completed: {res.StatusCode}");
                return JsonConvert.DeserializeObject<DistroSetting>(await res.Content.ReadAsStringAsync());
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
                return new DistroSetting();
            }
        }
        
        
        #region Gift Code
        private GiftCodeClient GiftCode { get; set; }
        private GiftCodeClient GetGiftCodeClient()
        {
            if (this.GiftCode == null)
            {
                GiftCode = new GiftCodeClient("", Client.Client.AsHttpClient());
            }

            return GiftCode;
        }

        /// <summary>
        /// The request starts as soon as this method is called, not on subscription, and every
        /// subscriber shares that one task's outcome. A response with non-empty Content becomes Ok,
        /// with Content as PayLoad and Id as Guid; a null response or empty Content becomes an Err
        /// with status 300.
        /// </summary>
        public IObservable<IResult<GiftInfo, ExchangeGiftCodeError>> ExchangeAsync(string giftCode)
        {
            var result = GetGiftCodeClient().ExchangeAsync(new ExchangeRequest { Code = giftCode }).ToObservable();
            return result.Select(ret =>
            {
                if (ret != null && !string.IsNullOrEmpty(ret.Content))
                {
                    return Result<GiftInfo, ExchangeGiftCodeError>.Ok(new GiftInfo
                    {
                        PayLoad = ret.Content,
                        Guid = ret.Id
                    });
                }
                else
                {
                    return Result<GiftInfo, ExchangeGiftCodeError>.Err(new ExchangeGiftCodeError{StatusCode = 300, Message = "Unknown Error"});
                }
            }).Catch((ApiException<ErrorResponse> e) =>
            {
                var error = new ExchangeGiftCodeError { StatusCode = e.StatusCode, Message = e.Message };
                if (e.Result != null)
                {
                    error.Message = e.Result.Msg;
                    error.StatusCode = e.Result.Error;
                }
                
                if (e.InnerException?.InnerException is System.Security.Authentication.AuthenticationException)
                {
                    error.StatusCode = 510;
                    error.Message = "Certificate AuthenticationException";
                }

                return Observable.Return(Result<GiftInfo, ExchangeGiftCodeError>.Err(error));
            }).Catch((Exception e) =>
            {
                return Observable.Return(Result<GiftInfo, ExchangeGiftCodeError>.Err(new ExchangeGiftCodeError{StatusCode = 300, Message = "Unknown Error"}));
            });
        }
        #endregion

        #region Questionnaire
        private QuestionnaireClient Questionnaire { get; set; }
        private QuestionnaireClient GetQuestionnaireClient()
        {
            if (this.Questionnaire == null)
            {
                Questionnaire = new QuestionnaireClient("", Client.Client.AsHttpClient());
            }

            return Questionnaire;
        }

        /// <summary>
        /// Returns the client's task directly, so a failure surfaces as an exception when the task
        /// is awaited, not as an observable error.
        /// </summary>
        public Task<QuestionnaireInfo> GetQuestionnaireAsync(string url)
        {
            return GetQuestionnaireClient().GetByUrlAsync(new QuestionnaireRequest { Url = url });
        }

        /// <summary>
        /// Emits only the Url field of the questionnaire found for the given url, then completes.
        /// GetBaseException unwraps the AggregateException from resp.Result to its innermost
        /// exception before OnError.
        /// </summary>
        public IObservable<string> GetQuestionnaire(string url)
        {
            return Observable.Create<string>(
                observer =>
                {
                    try
                    {
                        GetQuestionnaireClient().GetByUrlAsync(new QuestionnaireRequest {Url = url}).ContinueWith(resp =>
                        {
                            string questionnaireUrl;
                            try
                            {
                                questionnaireUrl = resp.Result.Url;
                            }
                            catch (Exception e)
                            {
                                observer.OnError(e.GetBaseException());
                                return;
                            }
                            observer.OnNext(questionnaireUrl);
                            observer.OnCompleted();
                        });
                    }
                    catch (Exception e)
                    {
                        observer.OnError(e);
                    }
                    return Disposable.Empty;
                });
        }
        
        /// <summary>
        /// Checks a local cache first and the server second. The key combines url and the current
        /// Context.Token: url "q1" and token "t" give "questionnaire_q1_t", so a new token means a
        /// new server check. Only a positive answer is cached, as "1", so a false result is asked
        /// again next time.
        /// </summary>
        public IObservable<bool> IsAnswered(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return Observable.Return(false);
            }

            var cacheKey = $"questionnaire_{url}_{Context.Token}";
            if (!string.IsNullOrEmpty(Cache.GetString(cacheKey)))
            {
                return Observable.Return(true);
            }
            
            // The request starts immediately; ObserveOnMainThread moves the Select, and so the
            // cache write, onto Unity's main thread.
            var status = GetQuestionnaireClient().AnswerStatusAsync(new QuestionnaireRequest{ Url = url }).ToObservable().ObserveOnMainThread().Select(
                resp =>
                {
                    if (resp.Answered)
                    {
                        Cache.SetString(cacheKey, "1");
                    }
                    return resp.Answered;
                });
            
            // Any error, including a failed request, is logged and reported as false instead of
            // being raised to the subscriber.
            return status.Catch((Exception e) =>
            {
                Debug.LogError(e);
                return Observable.Return(false);
            });
        }
        #endregion

        #region UtcNow
        private TimeClient Time { get; set; }
        private TimeClient GetTimeClient()
        {
            if (this.Time == null)
            {
                Time = new TimeClient("", Client.Client.AsHttpClient());
            }

            return Time;
        }

        /// <summary>
        /// Gives the same Ok/Err result shape as FetchAnnouncements, one request per subscription.
        /// The server's Time string is read as Unix milliseconds, so "1000" becomes one second
        /// after the epoch, at offset zero.
        /// </summary>
        public IObservable<IResult<DateTimeOffset, Failure<GetUtcDateTimeErrorKind>>> GetUtcDateTimeFromRemoteServerV2()
        {
            return Observable.Create<IResult<DateTimeOffset, Failure<GetUtcDateTimeErrorKind>>>(
                observer =>
                {
                    GetTimeClient().UtcNowAsync().ContinueWith(resp =>
                    {
                        switch (resp.Status)
                        {
                            case TaskStatus.RanToCompletion:
                                observer.OnNext(Result<DateTimeOffset, Failure<GetUtcDateTimeErrorKind>>.Ok(DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(resp.Result.Time))));
                                observer.OnCompleted();
                                break;
                            case TaskStatus.Faulted:
                                if (resp.Exception != null)
                                {
                                    observer.OnNext(Result<DateTimeOffset, Failure<GetUtcDateTimeErrorKind>>.Err(
                                        new Failure<GetUtcDateTimeErrorKind> {
                                            Error = GetUtcDateTimeErrorKind.InternalError,
                                            Exception = resp.Exception
                                        }));
                                    observer.OnCompleted();
                                    break;
                                }
                                observer.OnNext(Result<DateTimeOffset, Failure<GetUtcDateTimeErrorKind>>.Err(
                                    new Failure<GetUtcDateTimeErrorKind> {
                                        Error = GetUtcDateTimeErrorKind.UnknownError
                                    }));
                                observer.OnCompleted();
                                break;
                            default:
                                Debug.LogError(resp.Status);
                                break;
                        }
                    });
                    
                    return Disposable.Empty;
                });
        }
        
        /// <summary>
        /// Emits the time or an OnError, not a result value.
        /// </summary>
        public IObservable<DateTimeOffset> GetUtcDateTimeFromRemoteServer()
        {
            return Observable.Create<DateTimeOffset>(
                observer =>
                {
                    // This catch covers only exceptions thrown while starting the request.
                    try
                    {
                        // A failed request, or a time that is not a number, reaches OnError too.
                        GetTimeClient().UtcNowAsync().ContinueWith(resp =>
                        {
                            DateTimeOffset time;
                            try
                            {
                                // For example, "1500" becomes 1.5 seconds after the Unix epoch, at
                                // offset zero.
                                time = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(resp.Result.Time));
                            }
                            catch (Exception e)
                            {
                                observer.OnError(e.GetBaseException());
                                return;
                            }
                            observer.OnNext(time);
                            observer.OnCompleted();
                        });
                    }
                    catch (Exception e)
                    {
                        observer.OnError(e);
                    }
                    return Disposable.Empty;
                });
        }

        #endregion
        
        #region Time
        /// <summary>
        /// 检查 utcTime2 是否比 utcTime1 晚至少一天
        /// </summary>
        /// <param name="utcTime1">第一个时间戳</param>
        /// <param name="utcTime2">第二个时间戳</param>
        /// <returns>若 utcTime2 比 utcTime1 晚至少一天，则返回 true；否则返回 false</returns>
        public static bool HasPassedOneDay(DateTime utcTime1, DateTime utcTime2)
        {
            // Works on the raw tick difference and ignores DateTime.Kind. From 10:00 to 10:00 the
            // next day gives exactly 1.0 and true; from 23:00 to 08:00 the next day gives 0.375
            // and false. An earlier utcTime2 gives a negative span and false.
            TimeSpan difference = utcTime2 - utcTime1;
            return difference.TotalDays >= 1;
        }
        
        /// <summary>
        /// 判断两个日期是否在同一天且日期一晚于日期二；
        /// </summary>
        public static bool IsAfterAndSameDay(DateTime utcTime1, DateTime utcTime2)
        {
            // Equal times give false. 15:00 against 09:00 on the same date gives true; 09:00
            // against 15:00 gives false.
            return utcTime1.Date == utcTime2.Date && utcTime1 > utcTime2;
        }

        /// <summary>
        /// 判断两个日期是否在同一个自然周；
        /// </summary>
        public static bool IsInSameWeek(DateTime utcTime1, DateTime utcTime2)
        {
            // Remaps DayOfWeek so Monday is 0 and Sunday is 6: Sunday (0) gives (0-1+7)%7 = 6, and
            // Monday (1) gives 0. Subtracting that index moves each time back to its Monday, so
            // two times share a week when their Mondays share a date. A Sunday and the next day's
            // Monday therefore fall in different weeks.
            var aIndex = ((int)utcTime1.DayOfWeek - 1 + 7) % 7;
            var bIndex = ((int)utcTime2.DayOfWeek - 1 + 7) % 7;
            var d1 = utcTime1.AddDays(-aIndex);
            var d2 = utcTime2.AddDays(-bIndex);
            return d1.Date == d2.Date;
        }

        #endregion
    }
}
