using System.Net.Http;

namespace BraroNia.Arena.V2
{
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public enum ArenaErrorCode
	{
		SUCCESS = 0,

		INVALID_INPUT = 1,

		TEMPORARY_UNAVAILABLE = 4,

		INTERNAL_ERROR = 20000,

		GAME_VERSION_INVALID = 20001,

		FEATURE_DISABLED = 20002,

		GAME_VERSION_GT_ARENA_OWNER = 20003,

		GAME_VERSION_LT_ARENA_OWNER = 20004,

		ROOM_NOT_FOUND = 20005,

		CREATE_ROOM_FAILED = 20006,

		INVALID_ARENA = 20007,

		DUPLICATED_REPORT = 20008,

		INVALID_ROUND = 20009,

		PLAYER_BANNED = 20010,

		HOST_LEFT = 20011,

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public enum ReportType
	{
		DropFrame = 0,

		HighDelay = 1,

		Bug = 2,

		Hacker = 3,

		HangUp = 4,

		Good = 5,

	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
	public enum SubmitEventType
	{
		RoundStart = 0,

		RoundEnd = 1,

	}

}
