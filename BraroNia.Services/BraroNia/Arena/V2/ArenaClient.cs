using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;

namespace BraroNia.Arena.V2
{
    /// <summary>
    /// Client of the backend's Arena service: online rooms that a player creates, finds by id or is
    /// matched into, their host's updates, round reports and reports on other players. Failures
    /// throw BraroNia.Services.Core.Errors.ApiException&lt;BraroNia.Services.Core.Errors.ErrorResponse&gt;,
    /// whose error is an ArenaErrorCode.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ArenaClient : ApiClient
    {
        public ArenaClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /Arena/Create: opens a room hosted by the caller.</summary>
        public virtual Task<JoinableArena> CreateAsync(ArenaCreateArgs body)
        {
            return PostAsync<JoinableArena>("/Arena/Create", body);
        }

        /// <summary>POST /Arena/Find: the room with that id, public or not.</summary>
        public virtual Task<JoinableArena> FindAsync(ArenaFindArgs body)
        {
            return PostAsync<JoinableArena>("/Arena/Find", body);
        }

        /// <summary>POST /Arena/MatchArena: places the caller in an open public room that fits the arguments.</summary>
        public virtual Task<JoinableArena> MatchArenaAsync(MatchArenaArgs body)
        {
            return PostAsync<JoinableArena>("/Arena/MatchArena", body);
        }

        /// <summary>POST /Arena/Update: the host changes the room's settings; answers the room as updated.</summary>
        public virtual Task<JoinableArena> UpdateAsync(ArenaUpdateArgs body)
        {
            return PostAsync<JoinableArena>("/Arena/Update", body);
        }

        /// <summary>POST /Arena/Submit: reports a round's start or end with its members.</summary>
        public virtual Task SubmitAsync(SubmitArgs body)
        {
            return PostAsync<object>("/Arena/Submit", body);
        }

        /// <summary>POST /Arena/ConfirmReport: reports another member of a round.</summary>
        public virtual Task ConfirmReportAsync(ConfirmReportArgs body)
        {
            return PostAsync<object>("/Arena/ConfirmReport", body);
        }
    }
}
