namespace BraroNia.Services.UserAuthService {
    #pragma warning disable 108 // Disable warning that a derived class hides a member that was defined in the base class

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.PreserveAttribute]
    public partial class SessionInfoLite 
    {
        [Newtonsoft.Json.JsonProperty("uid", Required = Newtonsoft.Json.Required.DisallowNull , NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.PreserveAttribute]
        public long Uid { get; set; }
    
        [Newtonsoft.Json.JsonProperty("token", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.PreserveAttribute]
        public string Token { get; set; }
    
        [Newtonsoft.Json.JsonProperty("expire", Required = Newtonsoft.Json.Required.DisallowNull , NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [UnityEngine.Scripting.PreserveAttribute]
        public long Expire { get; set; }
    }
}
