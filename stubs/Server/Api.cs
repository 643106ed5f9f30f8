// Stand-in for the game backend's common wire conventions: JSON options, request bodies, the
// ErrorResponse body {"error": int, "msg": string}, and who the caller is.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace BraroNia.Backend
{
    internal sealed class ErrorBody
    {
        [JsonPropertyName("error")] public int Error { get; set; }
        [JsonPropertyName("msg")] public string Msg { get; set; }
    }

    public static class Api
    {
        /// <summary>Nulls are left out: the clients' models refuse null for some members (DisallowNull).</summary>
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static IResult Ok(object body) => Results.Json(body, Json);

        /// <summary>An error answer: the HTTP status with an ErrorResponse whose error is that status.</summary>
        public static IResult Error(int status, string msg) =>
            Results.Json(new ErrorBody { Error = status, Msg = msg }, Json, statusCode: status);

        /// <summary>The JSON body as T; null (and a 400 in error) when it is missing or not JSON of that shape.</summary>
        public static async Task<(T Body, IResult Error)> ReadBody<T>(HttpRequest request) where T : class
        {
            try
            {
                var body = await JsonSerializer.DeserializeAsync<T>(request.Body, Json);
                return body == null ? (null, Error(400, "Missing request body")) : (body, null);
            }
            catch (JsonException e)
            {
                return (null, Error(400, "Malformed request body: " + e.Message));
            }
        }

        /// <summary>Who is calling: the bearer token of the Authorization header, or "" without one.</summary>
        public static string Player(HttpRequest request)
        {
            var auth = request.Headers.Authorization.ToString();
            return auth.StartsWith("Bearer ", System.StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : "";
        }
    }
}
