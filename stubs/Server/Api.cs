// Stand-in for the game backend's common wire conventions: JSON options, request bodies, the
// ErrorResponse body {"error": int, "msg": string, "errordetails": {...}}, and who the caller is.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace BraroNia.Backend
{
    internal sealed class ErrorBody
    {
        [JsonPropertyName("error")] public int Error { get; set; }
        [JsonPropertyName("msg")] public string Msg { get; set; }
        [JsonPropertyName("errordetails")] public Dictionary<string, string> Errordetails { get; set; }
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

        /// <summary>A domain error answer: its status with an ErrorResponse carrying its own error number and details.</summary>
        public static IResult Error(BackendError error) =>
            Results.Json(new ErrorBody { Error = error.Error, Msg = error.Message, Errordetails = error.Details }, Json, statusCode: error.Status);

        /// <summary>Ok with what the operation returns, or the BackendError it throws.</summary>
        public static IResult Run(Func<object> operation)
        {
            try
            {
                return Ok(operation());
            }
            catch (BackendError e)
            {
                return Error(e);
            }
        }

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

        /// <summary>The bearer token of the Authorization header, or "" without one.</summary>
        public static string Token(HttpRequest request)
        {
            var auth = request.Headers.Authorization.ToString();
            return auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : "";
        }

        /// <summary>
        /// Who is calling: the player of the live session that the bearer token opened (its account
        /// id, AccountEntry.Player); a token that no live session holds stands for itself, as before
        /// accounts existed; "" without one.
        /// </summary>
        public static string Player(HttpRequest request)
        {
            var token = Token(request);
            var session = request.HttpContext.RequestServices.GetService<BackendState>()?.Accounts.FindSession(token);
            return session != null ? session.Account.Player : token;
        }

        /// <summary>The live session of the bearer token; a BackendError (401, error as given) without one.</summary>
        public static SessionEntry Session(HttpRequest request, BackendState state, int error = LoginErrors.Unauthenticated) =>
            state.Accounts.FindSession(Token(request)) ?? throw new BackendError(error, "Not signed in, or the session has ended", 401);
    }
}
