using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;

namespace BraroNia.Configurator.V1
{
    /// <summary>
    /// Client of the backend's Configurator service (remote game configuration).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ConfiguratorClient
    {
        private HttpClient _httpClient;
        private Lazy<JsonSerializerSettings> _settings;
        private string _baseUrl = "";

        public ConfiguratorClient(string baseUrl, HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            _httpClient = httpClient;
            _settings = new Lazy<JsonSerializerSettings>(() => new JsonSerializerSettings());
        }

        /// <summary>Stored as given; trailing slashes are trimmed per request.</summary>
        public string BaseUrl
        {
            get { return _baseUrl; }
            set { _baseUrl = value; }
        }

        /// <summary>POST /Configurator/Configurations with {}: the game's remote configuration.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ConfigurationsResponse> ConfigurationsGetAsync()
        {
            return PostAsync<ConfigurationsResponse>("/Configurator/Configurations", null, CancellationToken.None);
        }

        private Task<T> PostAsync<T>(string path, object body, CancellationToken cancellationToken)
        {
            return ApiRequest.PostAsync<T>(_httpClient, BaseUrl, path, body, _settings.Value, cancellationToken);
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
