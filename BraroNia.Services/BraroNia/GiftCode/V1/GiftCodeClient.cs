using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;

namespace BraroNia.GiftCode.V1
{
    /// <summary>
    /// Client of the backend's GiftCode service.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GiftCodeClient : ApiClient
    {
        public GiftCodeClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /GiftCode/Exchange: redeems a gift code for the signed-in player.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ExchangeResponse> ExchangeAsync(ExchangeRequest body)
        {
            return PostAsync<ExchangeResponse>("/GiftCode/Exchange", body);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ExchangeRequest
    {
        [JsonProperty("code", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Code { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ExchangeResponse
    {
        /// <summary>What the code grants, as the game defines it.</summary>
        [JsonProperty("content", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Content { get; set; }

        /// <summary>The gift's id.</summary>
        [JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public Guid Id { get; set; }
    }
}
