using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;

namespace BraroNia.ServerTime.V1
{
    /// <summary>
    /// Client of the backend's Time service.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class TimeClient
    {
        private HttpClient _httpClient;
        private Lazy<JsonSerializerSettings> _settings;
        private string _baseUrl = "";

        public TimeClient(string baseUrl, HttpClient httpClient)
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

        /// <summary>POST /Time/UtcNow with {}: the server's clock.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<UtcNowResponse> UtcNowAsync()
        {
            return PostAsync<UtcNowResponse>("/Time/UtcNow", null, CancellationToken.None);
        }

        private Task<T> PostAsync<T>(string path, object body, CancellationToken cancellationToken)
        {
            return ApiRequest.PostAsync<T>(_httpClient, BaseUrl, path, body, _settings.Value, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class UtcNowResponse
    {
        /// <summary>Unix time in milliseconds, as a decimal string.</summary>
        [JsonProperty("time", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Time { get; set; }
    }
}
