/*
 * Builds and holds one process-wide SDK facade. A static bootstrap creates the instance through
 * the private constructor, awaits Core initialization and publishes it for GetSdk. Callers then
 * chain the integration methods to create only the clients they need; these methods read Core and
 * Config, so they belong after bootstrap. The constructor prepares an HttpClient with a 10-second
 * timeout, which Payment and Mail receive and AddContext edits, while most other clients are built
 * on the client from Core.Client.Client.AsHttpClient(). Cloud save also subscribes to login and
 * logout events so its credentials follow the account state.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using BraroNia.Arena.V2;
using BraroNia.RealName.Client;
using BraroNia.RealName.Utils;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Features;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core;
using BraroNia.Privacy;
using CoreKit.Config;
using Newtonsoft.Json;
using UnityEngine;

namespace Generated.LanreVio
{
public class BraroNiaService
{
    public AccountSdk Accounts;
    public Payment Payment;
    public Mail Mail;
    public ArenaClient Arena;
    public BraroNiaServiceCore Core;

    internal GameConfig Config;
    private readonly HttpClient _httpClient;
    

    private static BraroNiaService Sdk;
    
    public BraroNiaService AddAccountsIntegration(Action<AccountSdkConfigBuilder> buildOptions)
    {
        // Runs the caller's callback over Config through AccountSdkConfigBuilder.Build. Unlike the
        // parameterless overload, it neither changes the auto-show setting nor shows the UI view.
        Accounts = AccountSdk.Bootstrap(new AccountSdkConfig()
        {
            Core = this.Core,
            Config = AccountSdkConfigBuilder.Build(Config, buildOptions),
        });

        return this;
    }

    public BraroNiaService AddAccountsIntegration()
    {
        Accounts = AccountSdk.Bootstrap(new AccountSdkConfig()
        {
            Core = Core,
            Config = Config,
        });
        
        // Auto-show is turned off before ShowUiView, so the view appears only through this
        // explicit call.
        BraroNia.Services.Accounts.Sdk.AccountSdkUIFacade.SetAutoShowRightBottom(false);
        Accounts.ShowUiView();
        return this;
    }

    public BraroNiaService AddPaymentIntegration(bool disableLoadingScreen = false)
    {
        // Payment and Mail get the prepared _httpClient, so headers set through AddContext and the
        // 10-second timeout apply to their requests.
        Payment = new Payment(_httpClient, disableLoadingScreen);
        return this;
    }
    
    public BraroNiaService AddMailIntegration()
    {
        Mail = new Mail(_httpClient);
        return this;
    }

    public BraroNiaService ArenaIntegration()
    {
        // Arena, like the game, agreement and real-name clients below, is built on Core's client
        // rather than on _httpClient.
        Arena = new ArenaClient("", Core.Client.Client.AsHttpClient());
        return this;
    }
    
    /// <summary>
    /// Default real-name gateway; AddRealNameIntegration may replace it based on the game host or a
    /// build setting.
    /// </summary>
    string _realNameGateWay = "https://realname.example";

    private BraroNiaService(string endpoint, GameConfig config, string language)
    {
        Config = config;
        Core = new BraroNiaServiceCore(endpoint, language, Config);

        _httpClient = Core.Context.PrepareHttpClient(Core.Client.Client.AsHttpClient());
        // The timeout is set on the prepared client only, which makes it part of what Payment and
        // Mail inherit.
        _httpClient.Timeout = TimeSpan.FromSeconds(10);
        
        // Installs validation globally, so it takes effect beyond this instance's own clients.
        BraroNia.RPC.RPCClient.InstallGlobalStrictBraroniaCertificateValidation();
    }

    public BraroNiaService SwitchCoreLanguage(SystemLanguage language)
    {
        // Stores the enum's name, for example SystemLanguage.English becomes "English".
        Core.Context.GameLang = language.ToString();
        return this;
    }

    public void AddContext(string key, string value)
    {
        // Removing first makes a repeated key replace its value instead of adding a second value
        // for that header.
        _httpClient.DefaultRequestHeaders.Remove(key);
        _httpClient.DefaultRequestHeaders.Add(key, value);
    }

    /// <summary>
    /// Adds to the caller's settings; calling it twice on the same settings adds each converter
    /// twice.
    /// </summary>
    public static void AddEssentialConverters(JsonSerializerSettings settings)
    {
        settings.Converters.Add(new LongToStringConverter());
        settings.Converters.Add(new NumericDictionaryConverter());
    }

    public static BraroNiaService GetSdk()
    {
        // Any call before a bootstrap has completed logs an error and throws instead of returning
        // null.
        if (Sdk == null)
        {
            Debug.LogError("先调用初始化");
            throw new Exception("先调用初始化");
        }

        return Sdk;
    }

    static Task<BraroNiaService> _Bootstrap(GameConfig config, SystemLanguage language, bool isTestUid = false)
    {
        return _Bootstrap(config, language.ToString(), isTestUid);
    }

    static async Task<BraroNiaService> _Bootstrap(GameConfig config, string language, bool isTestUid = false)
    {
        // Only the first call that completes its initialization publishes an instance. Later calls
        // return it and ignore their config, language and isTestUid arguments; a failed call
        // publishes nothing, so the next call tries again.
        if (Sdk != null)
            return Sdk;

        // A build's "Endpoint" setting points the SDK at another game host.
        string endpoint = null;
        // If any link in the chain is null, or the key is absent, endpoint stays null and the
        // fallback below applies.
        config?.Distro?.BuildConfig?.appParams?.TryGetValue("Endpoint", out endpoint);
        // isTestUid only chooses between the two default hosts; an Endpoint setting overrides
        // both.
        var sdk = new BraroNiaService(endpoint ?? (isTestUid
                ? "https://api.game-test.example"
                : "https://api.game.example"), config, language);
        await sdk.Core.EnsureInitialized();
        // If another call published first while this one awaited, that earlier instance is
        // returned and this one is dropped.
        return Sdk ??= sdk;
    }

    public static async Task<BraroNiaService> Bootstrap(SystemLanguage language, bool isTestUid = false)
    {
        // Uses the manager's current game config.
        return await _Bootstrap(SdkConfigManager.gameConfig, language, isTestUid);
    }

    public static async Task<BraroNiaService> Bootstrap(string src, SystemLanguage language)
    {
        // Parses config from src and always uses the non-test default host.
        return await _Bootstrap(ConfigManager.From(src), language, false);
    }

    public CloudSaveClient CloudSave;

    public BraroNiaService AddCloudSaveIntegration()
    {
        // Calling this again replaces CloudSave and subscribes the handlers again, so each event
        // then runs them twice against the newest client.
        CloudSave = new CloudSaveClient("", Core);
        CloudSave.SetChannelName(GetChannelNameByPackageName());
        CloudSave.SetGameVersion(Application.version);
        SdkEvents.LoginResultAction += CloudSave_OnLoginResult;
        SdkEvents.LogoutAction += CloudSave_OnLogout;
        return this;
    }

    private void CloudSave_OnLogout(bool obj)
    {
        // Clears state whatever the flag says.
        CloudSave.ClearState();
    }

    /// <summary>
    /// Maps Application.identifier to the store channel name sent with cloud saves, for example
    /// "com.braronia.zhmr.mi" gives "Xiaomi". The yw and byd packages and any unknown identifier
    /// all get "TapTap"; an unknown one also logs a warning.
    /// </summary>
    private string GetChannelNameByPackageName()
    {
        // The switch matches the installed package identifier exactly, so any other value falls to
        // the default case.
        string packageName = Application.identifier;
        string channelName;
        switch (packageName)
        {
            case "com.braronia.zhmr.yw":
                channelName = "TapTap"; // yw包也用tap的渠道
                break;
            case "com.braronia.zhmr.byd":
                channelName = "TapTap";
                break;
            case "com.braronia.zhmr.huawei": 
                channelName = "HuaWei";
                break;
            case "com.braronia.zhmr.aligames": 
                channelName = "UC";
                break;
            case "com.braronia.zhmr.bilibili": 
                channelName = "Biligame";
                break;
            case "com.tencent.tmgp.zhmr": 
                channelName = "YYB";
                break;
            case "com.braronia.zhmr.m4399": 
                channelName = "_4399hezi";
                break;
            case "com.braronia.zhmr.mi": 
                channelName = "Xiaomi";
                break;
            case "com.braronia.zhmr.nearme.gamecenter": 
                channelName = "OPPO";
                break;
            case "com.braronia.zhmr.vivo": 
                channelName = "VIVO";
                break;
            case "com.braronia.zhmr.mz": 
                channelName = "MeiZu";
                break;
            case "com.braronia.zhmr.jinli": 
                channelName = "JinLi";
                break;
            case "com.braronia.zhmr.coolpad": 
                channelName = "CoolPad";
                break;
            case "com.braronia.zhmr.lenovo": 
                channelName = "Lenovo";
                break;
            case "com.braronia.zhmr.nubia":
                channelName = "Nubiya"; 
                break;
            case "zhmr.game.tv.huawei":
                channelName = "HuaWeiTv";
                break;
            case "zhmr.game.car.huawei":
                channelName = "huawei_car";
                break;
            case "zhmr.game.bmcar.huawei":
                channelName = "huawei_bmw_car";
                break;
            case "com.braronia.zhmr.honor":
                channelName = "honor";
                break;
            case "com.braronia.zhmr.hlx":
                channelName = "Gourd";
                break;
            case "com.braronia.zhmr.bytedance.gamecenter":
                channelName = "douyin";
                break;
            case "com.braronia.zhmr.hykb":
                channelName = "GamePop";//好游快爆
                break;
            case "com.braronia.zhmr.gp":
                channelName = "GP";
                break;
            case "com.braronia.otherworld":
                // The same iOS package reports one of two channels depending on whether the device
                // is in mainland China.
                channelName = IOSUtil.IsChinaMainland() ? "IOSCN" : "IOS";
                break;
            default:
                Debug.LogWarning("未找到对应的渠道名称，使用默认渠道名称TapTap");
                channelName = "TapTap";
                break;
        }

        return channelName;
    }

    private void CloudSave_OnLoginResult(IResult<AccountSuccessResult, Failure<AccountFailResult>> ret)
    {
        // Only a successful login copies gateway host, token, user id and device id into
        // CloudSave; a failure leaves earlier values in place.
        if (ret.IsOk())
        {
            CloudSave.SetOverrideUrl(AccountStateManager.Instance.State.User.LegacyGateway.Host);
            CloudSave.SetToken(AccountStateManager.Instance.State.User.LegacyGateway.Token);
            CloudSave.SetUid(AccountStateManager.Instance.State.User.Id.ToString());
            CloudSave.SetDeviceId(NativeAdapter.GetUniqueId());
        }
    }

    public GameSaveClient GameSave;
    public ActivityClient Activity;
    public DailyChallengeClient DailyChallenge;

    public BraroNiaService OtherworldLegendsGameIntegration()
    {
        GameSave = new GameSaveClient("", Core.Client.Client.AsHttpClient());
        Activity = new ActivityClient("", Core.Client.Client.AsHttpClient());
        DailyChallenge = new DailyChallengeClient("", Core.Client.Client.AsHttpClient());
        return this;
    }

    public BraroNia.Agreement.V1.AgreementClient Agreement;

    public BraroNiaService AddAgreementIntegration()
    {
        Agreement = new BraroNia.Agreement.V1.AgreementClient("", Core.Client.Client.AsHttpClient());
        // Hands the new Agreement client and Core's web view client to the privacy view manager
        // singleton.
        PrivacyViewManager.Instance.SetCommonHttpClient(Agreement);
        PrivacyViewManager.Instance.SetWebClient(Core.WebViewClient);
        return this;
    }

    public RealNameClient RealName;
    public AntiAddictionClient AntiAddiction;

    public BraroNiaService AddRealNameIntegration()
    {
        // The checks run in order and each match overwrites the last: a host ending in ".tech"
        // ends with the test gateway. A RealNameGateway build setting is checked last and wins
        // over both.
        if (Core.Client.Client.AsHttpClient().BaseAddress.Host.EndsWith(".room"))
        {
            _realNameGateWay = "https://realname-internal.example";
        }

        if (Core.Client.Client.AsHttpClient().BaseAddress.Host.EndsWith(".tech"))
        {
            _realNameGateWay = "https://realname-test.example";
        }

        // A build's "RealNameGateway" setting points the client at another gateway.
        if (Config?.Distro?.BuildConfig?.appParams?.TryGetValue("RealNameGateway", out var gateway) == true)
        {
            _realNameGateWay = gateway;
        }

        Debug.Log("[MT] Detected the current game gateway as: " + Core.Client.Client.AsHttpClient().BaseAddress.Host +
                  ", automatically adjusting the real-name gateway to: " + _realNameGateWay + ".");

        RealName = new RealNameClient(Core.Client.Client.AsHttpClient(), _realNameGateWay);
        // AntiAddiction is built on top of RealName.
        AntiAddiction = new AntiAddictionClient(RealName);
        // Registers a callback that asks Core for the remote server's UTC time; it captures this
        // instance.
        ServerTimePoller.SetAutoSyncServerTimeFunc(() =>
        {
            return Core.GetUtcDateTimeFromRemoteServer();
        });
        return this;
    }
}
}
