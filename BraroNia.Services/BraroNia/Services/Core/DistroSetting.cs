/*
 * Holds per-distribution login switches read from JSON; both flags default to true when their keys
 * are absent.
 */
namespace BraroNia.Services.Core
{
    using UnityEngine.Scripting;
    using Newtonsoft.Json;

    public class DistroSetting
    {
        /// <summary>
        /// DisallowNull lets a key be missing but makes an explicit null fail deserialization.
        /// Preserve keeps the members from Unity code stripping.
        /// </summary>
        [Preserve, JsonProperty("loginDenyMessage", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string LoginDenyMessage { get; set; }

        [Preserve, JsonProperty("newPlayerDenyMessage", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string NewPlayerDenyMessage { get; set; }

        [Preserve, JsonProperty("allowLogin", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public bool AllowLogin { get; set; } = true;

        [Preserve, JsonProperty("allowNewPlayer", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public bool AllowNewPlayer { get; set; } = true;
    }
}
