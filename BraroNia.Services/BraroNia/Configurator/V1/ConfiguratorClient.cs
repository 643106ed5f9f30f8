using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;

namespace BraroNia.Configurator.V1
{
    /// <summary>
    /// Client of the backend's Configurator service (remote game configuration).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ConfiguratorClient : ApiClient
    {
        public ConfiguratorClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /Configurator/Configurations with {}: the game's remote configuration.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ConfigurationsResponse> ConfigurationsGetAsync()
        {
            return PostAsync<ConfigurationsResponse>("/Configurator/Configurations", null);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ConfigurationsResponse
    {
        /// <summary>The configuration as one JSON document, kept as a string.</summary>
        [JsonProperty("configurations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Configurations { get; set; }
    }
}
