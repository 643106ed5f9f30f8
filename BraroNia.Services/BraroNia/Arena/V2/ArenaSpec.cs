#pragma warning disable IDE1006 // Naming rule violation: These words must begin with upper case characters
#pragma warning disable IDE0055 // https://github.com/dotnet/roslyn/issues/55313
#pragma warning disable IDE0060 // Remove unused parameter
#pragma warning disable IDE0130 // Namespace does not match folder structure

namespace BraroNia.Arena.V2 
{

	using System = global::System;

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class ArenaCreateArgs 
	{
		
		[Newtonsoft.Json.JsonProperty("payload", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public ArenaInfo Payload { get; set; } = new ArenaInfo();
		
		[Newtonsoft.Json.JsonProperty("location", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public Location Location { get; set; }
		
		[Newtonsoft.Json.JsonProperty("isPublic", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public bool IsPublic { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class ArenaFindArgs 
	{
		
		[Newtonsoft.Json.JsonProperty("roomId", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public string RoomId { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class ArenaInfo 
	{
		
		[Newtonsoft.Json.JsonProperty("shura", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public int Shura { get; set; }
		
		[Newtonsoft.Json.JsonProperty("shuraRange", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public IntFilter ShuraRange { get; set; } = new IntFilter();
		
		[Newtonsoft.Json.JsonProperty("capacity", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public int Capacity { get; set; }
		
		[Newtonsoft.Json.JsonProperty("mode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int Mode { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class ArenaUpdateArgs 
	{
		
		[Newtonsoft.Json.JsonProperty("roomId", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public string RoomId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("data", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public ArenaUpdateInput Data { get; set; } = new ArenaUpdateInput();
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class ArenaUpdateInput 
	{
		
		[Newtonsoft.Json.JsonProperty("payload", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public ArenaInfo Payload { get; set; } = new ArenaInfo();
		
		[Newtonsoft.Json.JsonProperty("ispublic", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public bool Ispublic { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class ConfirmReportArgs 
	{
		
		[Newtonsoft.Json.JsonProperty("roomId", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public string RoomId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("round", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public int Round { get; set; }
		
		[Newtonsoft.Json.JsonProperty("reporterDeviceId", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public string ReporterDeviceId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("targetDeviceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string TargetDeviceId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("targetPlayerId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public long TargetPlayerId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("reportType", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public ReportType ReportType { get; set; }
		
		[Newtonsoft.Json.JsonProperty("targetChannel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string TargetChannel { get; set; }
		
		[Newtonsoft.Json.JsonProperty("message", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string Message { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class ErrorResponse 
	{
		
		[Newtonsoft.Json.JsonProperty("error", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int Error { get; set; }
		
		[Newtonsoft.Json.JsonProperty("msg", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string Msg { get; set; }
		
		[Newtonsoft.Json.JsonProperty("errordetails", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.Dictionary<string, string> Errordetails { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class IntFilter 
	{
		
		[Newtonsoft.Json.JsonProperty("equals", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int? Equals { get; set; }
		
		[Newtonsoft.Json.JsonProperty("not", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int? Not { get; set; }
		
		[Newtonsoft.Json.JsonProperty("has", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.ICollection<int> Has { get; set; }
		
		[Newtonsoft.Json.JsonProperty("notIn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.ICollection<int> NotIn { get; set; }
		
		[Newtonsoft.Json.JsonProperty("lt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int? Lt { get; set; }
		
		[Newtonsoft.Json.JsonProperty("lte", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int? Lte { get; set; }
		
		[Newtonsoft.Json.JsonProperty("gt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int? Gt { get; set; }
		
		[Newtonsoft.Json.JsonProperty("gte", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int? Gte { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class JoinableArena 
	{
		
		[Newtonsoft.Json.JsonProperty("roomId", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public string RoomId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("signalingRoom", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string SignalingRoom { get; set; }
		
		[Newtonsoft.Json.JsonProperty("signalingServer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string SignalingServer { get; set; }
		
		[Newtonsoft.Json.JsonProperty("turnConfig", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string TurnConfig { get; set; }

		[Newtonsoft.Json.JsonProperty("payload", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public ArenaInfo Payload { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class Location 
	{
		
		[Newtonsoft.Json.JsonProperty("lng", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public float Lng { get; set; }
		
		[Newtonsoft.Json.JsonProperty("lat", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public float Lat { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class MatchArenaArgs 
	{
		
		[Newtonsoft.Json.JsonProperty("shura", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public int Shura { get; set; }
		
		[Newtonsoft.Json.JsonProperty("shuraRange", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public IntFilter ShuraRange { get; set; }
		
		[Newtonsoft.Json.JsonProperty("mode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public int Mode { get; set; }
		
		[Newtonsoft.Json.JsonProperty("location", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public Location Location { get; set; } = new Location();
		
		[Newtonsoft.Json.JsonProperty("capacities", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.ICollection<int> Capacities { get; set; } = new System.Collections.ObjectModel.Collection<int>();
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class MemberInfo 
	{
		
		[Newtonsoft.Json.JsonProperty("playerId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public long PlayerId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("channel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string Channel { get; set; }
		
		[Newtonsoft.Json.JsonProperty("deviceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
		public string DeviceId { get; set; }
	}


	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
	public partial class SubmitArgs
	{
		
		[Newtonsoft.Json.JsonProperty("roomId", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public string RoomId { get; set; }
		
		[Newtonsoft.Json.JsonProperty("round", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public int Round { get; set; }
		
		[Newtonsoft.Json.JsonProperty("eventType", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public SubmitEventType EventType { get; set; }
		
		[Newtonsoft.Json.JsonProperty("memberInfos", Required = Newtonsoft.Json.Required.Always)]
        [UnityEngine.Scripting.Preserve]
		public System.Collections.Generic.ICollection<MemberInfo> MemberInfos { get; set; } = new System.Collections.ObjectModel.Collection<MemberInfo>();
	}

}

#pragma warning restore  1591
#pragma warning restore IDE1006 // Naming rule violation: These words must begin with upper case characters
#pragma warning restore IDE0055 // https://github.com/dotnet/roslyn/issues/55313
#pragma warning restore IDE0060 // Remove unused parameter
#pragma warning restore IDE0130 // Namespace does not match folder structure
