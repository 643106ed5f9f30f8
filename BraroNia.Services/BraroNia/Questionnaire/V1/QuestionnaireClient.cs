using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;

namespace BraroNia.Questionnaire.V1
{
    /// <summary>
    /// Client of the backend's Questionnaire service.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class QuestionnaireClient : ApiClient
    {
        public QuestionnaireClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /Questionnaire/GetByUrl: the questionnaire that the given url names.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<QuestionnaireInfo> GetByUrlAsync(QuestionnaireRequest body)
        {
            return PostAsync<QuestionnaireInfo>("/Questionnaire/GetByUrl", body);
        }

        /// <summary>POST /Questionnaire/AnswerStatus: whether the signed-in player has answered the questionnaire.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<AnswerStatusResponse> AnswerStatusAsync(QuestionnaireRequest body)
        {
            return PostAsync<AnswerStatusResponse>("/Questionnaire/AnswerStatus", body);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class QuestionnaireRequest
    {
        [JsonProperty("url", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Url { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class QuestionnaireInfo
    {
        /// <summary>The address of the questionnaire page.</summary>
        [JsonProperty("url", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Url { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class AnswerStatusResponse
    {
        [JsonProperty("answered", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public bool Answered { get; set; }
    }
}
