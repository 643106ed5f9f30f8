/*
 * JSON model of a gateway error reply with ok, errorCode and message fields. Despite its name it
 * does not derive from Exception, so it cannot be thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Localize;
using CoreKit.Config;
using BraroNia.Services.Utils.I2.Loc;
using BraroNia.Services.Accounts.Crypto.Net;
using BraroNia.Privacy;

namespace BraroNia.Services.Accounts
{
    public class GatewayException
    {
        [JsonProperty("ok")] public bool Ok { get; set; }

        [JsonProperty("errorCode")] public GatewayErrorCode ErrorCode { get; set; }

        [JsonProperty("message")] public string Message { get; set; }

        public static GatewayException FromJson(string json) =>
            JsonConvert.DeserializeObject<GatewayException>(json);

        /// <summary>
        /// Every exception from deserialization is caught, whatever its type; result is then null
        /// and the method returns false.
        /// </summary>
        public static bool TryParse(string json, out GatewayException result)
        {
            try
            {
                result = FromJson(json);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }
    }
}
