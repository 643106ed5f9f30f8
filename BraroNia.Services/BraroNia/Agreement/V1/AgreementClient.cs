using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraroNia.Agreement.V1
{
    /// <summary>
    /// Client of the backend's Agreement service. The privacy windows fetch the agreement pages
    /// through its HTTP client.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class AgreementClient : ApiClient
    {
        internal readonly HttpClient _httpClient;

        public AgreementClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>GET /Agreement/Agreements: the agreements in force and the consent dialog's texts.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<AgreementInfo> AgreementsGetAsync()
        {
            return GetAsync<AgreementInfo>("/Agreement/Agreements");
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class AgreementInfo
    {
        /// <summary>Changes whenever the agreements change.</summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        /// <summary>The consent dialog's texts and its modalVisible switch: an object, or a string holding one.</summary>
        [JsonProperty("modalConfig", NullValueHandling = NullValueHandling.Ignore)]
        public JToken ModalConfig { get; set; }

        [JsonProperty("agreements", NullValueHandling = NullValueHandling.Ignore)]
        public List<AgreementItem> Agreements { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class AgreementItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("isAuthorized")]
        public bool IsAuthorized { get; set; }
    }
}
