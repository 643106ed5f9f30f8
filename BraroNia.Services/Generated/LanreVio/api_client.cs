namespace Generated.LanreVio
{
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class DailyChallengePlayerStatusResponse
	{
		[Newtonsoft.Json.JsonProperty("challengeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ChallengeId { get; set; }

		[Newtonsoft.Json.JsonProperty("usedAttempts", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int UsedAttempts { get; set; }

		[Newtonsoft.Json.JsonProperty("remainingAttempts", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int RemainingAttempts { get; set; }

		[Newtonsoft.Json.JsonProperty("bestScore", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long BestScore { get; set; }

		[Newtonsoft.Json.JsonProperty("bestClearTimeMs", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long BestClearTimeMs { get; set; }

		[Newtonsoft.Json.JsonProperty("bestScoreAt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.DateTimeOffset? BestScoreAt { get; set; }

		[Newtonsoft.Json.JsonProperty("weeklyScore", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long? WeeklyScore { get; set; }

		[Newtonsoft.Json.JsonProperty("weeklyRank", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int? WeeklyRank { get; set; }

		[Newtonsoft.Json.JsonProperty("isBannedInCurrentWeek", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public bool IsBannedInCurrentWeek { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class DailyChallengeStartRequest
	{
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class DailyChallengeStartResponse
	{
		[Newtonsoft.Json.JsonProperty("challengeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ChallengeId { get; set; }

		[Newtonsoft.Json.JsonProperty("configVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ConfigVersion { get; set; }

		[Newtonsoft.Json.JsonProperty("runId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string RunId { get; set; }

		[Newtonsoft.Json.JsonProperty("startTime", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.DateTimeOffset StartTime { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public enum ClaimedRewardStatus
	{
		UnSpeacified = 0,

		NotAvailable = 1,

		Availble = 2,

		Claimed = 3,

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public enum CommonErrorCodes
	{
		SUCCESS = 0,

		INVALID_INPUT = 1,

		NOT_FOUND = 2,

		ALREADY_EXISTS = 3,

		TEMPORARY_UNAVAILABLE = 4,

		INTERNAL_ERROR = 100,

	}

	[UnityEngine.Scripting.Preserve]
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public class DailyChallengeSubmitResultRequest
	{
		[Newtonsoft.Json.JsonProperty("challengeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ChallengeId { get; set; }

		[Newtonsoft.Json.JsonProperty("runId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string RunId { get; set; }

		[Newtonsoft.Json.JsonProperty("configVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ConfigVersion { get; set; }

		[Newtonsoft.Json.JsonProperty("score", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long Score { get; set; }

		[Newtonsoft.Json.JsonProperty("clearTimeMs", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long ClearTimeMs { get; set; }

		[Newtonsoft.Json.JsonProperty("scoreAt", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.DateTimeOffset ScoreAt { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class DailyChallengeSubmitResultResponse
	{
		[Newtonsoft.Json.JsonProperty("isBestUpdated", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public bool IsBestUpdated { get; set; }

		[Newtonsoft.Json.JsonProperty("bestScore", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long BestScore { get; set; }

		[Newtonsoft.Json.JsonProperty("bestClearTimeMs", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long BestClearTimeMs { get; set; }

		[Newtonsoft.Json.JsonProperty("bestScoreAt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.DateTimeOffset? BestScoreAt { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class DailyChallengeTodayResponse
	{
		[Newtonsoft.Json.JsonProperty("challengeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ChallengeId { get; set; }

		[Newtonsoft.Json.JsonProperty("seasonId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string SeasonId { get; set; }

		[Newtonsoft.Json.JsonProperty("date", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.DateTimeOffset Date { get; set; }

		[Newtonsoft.Json.JsonProperty("configVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ConfigVersion { get; set; }

		[Newtonsoft.Json.JsonProperty("dailySeed", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int DailySeed { get; set; }

		[Newtonsoft.Json.JsonProperty("mapSeed", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int MapSeed { get; set; }

		[Newtonsoft.Json.JsonProperty("characterId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string CharacterId { get; set; }

		[Newtonsoft.Json.JsonProperty("isHspEnabled", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public bool IsHspEnabled { get; set; }

		[Newtonsoft.Json.JsonProperty("isEnableRottenLand", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public bool IsEnableRottenLand { get; set; }

		[Newtonsoft.Json.JsonProperty("hspSkinId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string HspSkinId { get; set; }

		[Newtonsoft.Json.JsonProperty("asuraBudget", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int AsuraBudget { get; set; }

		[Newtonsoft.Json.JsonProperty("sixCycleOrbType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public SixCycleOrbType SixCycleOrbType { get; set; }

		[Newtonsoft.Json.JsonProperty("sixCycleType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public SixCycleType SixCycleType { get; set; }

		[Newtonsoft.Json.JsonProperty("sixCycleSelectCount", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int SixCycleSelectCount { get; set; }

		[Newtonsoft.Json.JsonProperty("esrSelectCount", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int EsrSelectCount { get; set; }

		[Newtonsoft.Json.JsonProperty("difficultyLevel", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int DifficultyLevel { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class DailyChallengeWeekSummaryItem
	{
		[Newtonsoft.Json.JsonProperty("challengeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ChallengeId { get; set; }

		[Newtonsoft.Json.JsonProperty("configVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ConfigVersion { get; set; }

		[Newtonsoft.Json.JsonProperty("startTime", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.DateTimeOffset StartTime { get; set; }

		[Newtonsoft.Json.JsonProperty("myBestScore", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long? MyBestScore { get; set; }

		[Newtonsoft.Json.JsonProperty("myBestClearTimeMs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long? MyBestClearTimeMs { get; set; }

		[Newtonsoft.Json.JsonProperty("scoreAt", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.DateTimeOffset ScoreAt { get; set; }

		[Newtonsoft.Json.JsonProperty("top20LineClearTimeMs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long? Top20LineClearTimeMs { get; set; }

		[Newtonsoft.Json.JsonProperty("characterId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string CharacterId { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class DailyChallengeWeekSummaryResponse
	{
		[Newtonsoft.Json.JsonProperty("items", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.ICollection<DailyChallengeWeekSummaryItem> Items { get; set; }

		[Newtonsoft.Json.JsonProperty("lastWeekItems", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.ICollection<DailyChallengeWeekSummaryItem> LastWeekItems { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class FeatureToggles
	{
		[Newtonsoft.Json.JsonProperty("isOpenAutoSync", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public bool IsOpenAutoSync { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class GameSaveSummary
	{
		[Newtonsoft.Json.JsonProperty("pid", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long Pid { get; set; }

		[Newtonsoft.Json.JsonProperty("distroId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.Guid DistroId { get; set; }

		[Newtonsoft.Json.JsonProperty("gameVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string GameVersion { get; set; }

		[Newtonsoft.Json.JsonProperty("heroCommonPieces", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int HeroCommonPieces { get; set; }

		[Newtonsoft.Json.JsonProperty("skinCommonPieces", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int SkinCommonPieces { get; set; }

		[Newtonsoft.Json.JsonProperty("asuraPowerPoint", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int AsuraPowerPoint { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class InviteCodeAssistRequest
	{
		[Newtonsoft.Json.JsonProperty("inviteCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string InviteCode { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class LampActivityInfoResponse
	{
		[Newtonsoft.Json.JsonProperty("playerId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long PlayerId { get; set; }

		[Newtonsoft.Json.JsonProperty("activityName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string ActivityName { get; set; }

		[Newtonsoft.Json.JsonProperty("remainingRubCount", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int RemainingRubCount { get; set; }

		[Newtonsoft.Json.JsonProperty("assistCount", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int AssistCount { get; set; }

		[Newtonsoft.Json.JsonProperty("beAssistedCount", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int BeAssistedCount { get; set; }

		[Newtonsoft.Json.JsonProperty("maxInviteAssists", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int MaxInviteAssists { get; set; }

		[Newtonsoft.Json.JsonProperty("myInviteCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string MyInviteCode { get; set; }

		[Newtonsoft.Json.JsonProperty("currentProgress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public int CurrentProgress { get; set; }

		[Newtonsoft.Json.JsonProperty("rewardsStatus", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.ICollection<ClaimedRewardStatus> RewardsStatus { get; set; }

		[Newtonsoft.Json.JsonProperty("gameDownloadUrl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public string GameDownloadUrl { get; set; }

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v13.0.0.0))")]
	[UnityEngine.Scripting.Preserve]
	public class WorldTime
	{
		[Newtonsoft.Json.JsonProperty("timestamp", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
		[UnityEngine.Scripting.Preserve]
		public long Timestamp { get; set; }

	}

}
