using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;

// Clients of the game's own backend services, for the models in api_client.cs. Failures throw
// ApiException<ErrorResponse> (BraroNia.Services.Core.Errors), whose error is a CommonErrorCodes.
namespace Generated.LanreVio
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GameSaveClient : ApiClient
    {
        public GameSaveClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /GameSave/GetSummary: the signed-in player's save summary.</summary>
        public virtual Task<GameSaveSummary> GetSummaryAsync()
        {
            return PostAsync<GameSaveSummary>("/GameSave/GetSummary", null);
        }

        /// <summary>POST /GameSave/GetFeatureToggles.</summary>
        public virtual Task<FeatureToggles> GetFeatureTogglesAsync()
        {
            return PostAsync<FeatureToggles>("/GameSave/GetFeatureToggles", null);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ActivityClient : ApiClient
    {
        public ActivityClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /Activity/GetLampActivityInfo: the signed-in player's lamp activity.</summary>
        public virtual Task<LampActivityInfoResponse> GetLampActivityInfoAsync()
        {
            return PostAsync<LampActivityInfoResponse>("/Activity/GetLampActivityInfo", null);
        }

        /// <summary>POST /Activity/InviteCodeAssist: assists the owner of the invite code; answers the caller's activity.</summary>
        public virtual Task<LampActivityInfoResponse> InviteCodeAssistAsync(InviteCodeAssistRequest body)
        {
            return PostAsync<LampActivityInfoResponse>("/Activity/InviteCodeAssist", body);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DailyChallengeClient : ApiClient
    {
        public DailyChallengeClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /DailyChallenge/GetToday: today's challenge.</summary>
        public virtual Task<DailyChallengeTodayResponse> GetTodayAsync()
        {
            return PostAsync<DailyChallengeTodayResponse>("/DailyChallenge/GetToday", null);
        }

        /// <summary>POST /DailyChallenge/Start: spends one of today's attempts on a new run.</summary>
        public virtual Task<DailyChallengeStartResponse> StartAsync(DailyChallengeStartRequest body)
        {
            return PostAsync<DailyChallengeStartResponse>("/DailyChallenge/Start", body);
        }

        /// <summary>POST /DailyChallenge/SubmitResult: the result of a started run.</summary>
        public virtual Task<DailyChallengeSubmitResultResponse> SubmitResultAsync(DailyChallengeSubmitResultRequest body)
        {
            return PostAsync<DailyChallengeSubmitResultResponse>("/DailyChallenge/SubmitResult", body);
        }

        /// <summary>POST /DailyChallenge/GetPlayerStatus: the caller's attempts and bests today and this week.</summary>
        public virtual Task<DailyChallengePlayerStatusResponse> GetPlayerStatusAsync()
        {
            return PostAsync<DailyChallengePlayerStatusResponse>("/DailyChallenge/GetPlayerStatus", null);
        }

        /// <summary>POST /DailyChallenge/GetWeekSummary: this week's and last week's challenges with the caller's bests.</summary>
        public virtual Task<DailyChallengeWeekSummaryResponse> GetWeekSummaryAsync()
        {
            return PostAsync<DailyChallengeWeekSummaryResponse>("/DailyChallenge/GetWeekSummary", null);
        }
    }

    /// <summary>The daily challenge's six-cycle orb; numeric on the wire, names not known (NJsonSchema's defaults).</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum SixCycleOrbType
    {
        _0 = 0,
        _1 = 1,
        _2 = 2,
        _3 = 3,
        _4 = 4,
        _5 = 5,
    }

    /// <summary>The daily challenge's six-cycle kind; numeric on the wire, names not known (NJsonSchema's defaults).</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum SixCycleType
    {
        _0 = 0,
        _1 = 1,
        _2 = 2,
        _3 = 3,
        _4 = 4,
        _5 = 5,
    }
}
