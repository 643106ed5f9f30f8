using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;

namespace BraroNia.Announcement.V1
{
    /// <summary>
    /// Client of the backend's Announcement service.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class AnnouncementClient : ApiClient
    {
        public AnnouncementClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /Announcement/Announcements with {}: every announcement of the game; the caller filters them by time.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ICollection<AnnouncementOpenAPIModel>> AnnouncementsAsync()
        {
            return PostAsync<ICollection<AnnouncementOpenAPIModel>>("/Announcement/Announcements", null);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class AnnouncementOpenAPIModel
    {
        /// <summary>First moment the announcement is shown.</summary>
        [JsonProperty("availableSince", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public DateTimeOffset AvailableSince { get; set; }

        /// <summary>Last moment the announcement is shown; null means no end.</summary>
        [JsonProperty("availableUntil", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public DateTimeOffset? AvailableUntil { get; set; }
    }
}
