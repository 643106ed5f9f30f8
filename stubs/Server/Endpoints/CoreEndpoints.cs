// Stand-in for the game backend's core services, as BraroNiaServiceCore calls them: distro
// setting, announcements, remote configuration, gift codes, questionnaires and server time.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class CoreEndpoints
    {
        sealed class CodeRequest { public string Code { get; set; } }
        sealed class UrlRequest { public string Url { get; set; } }

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            // The client posts an empty text body here; it is not read.
            app.MapPost("/Distro/Setting", () => Api.Ok(state.Distro));

            app.MapPost("/Announcement/Announcements", () => Api.Ok(state.Announcements));

            app.MapPost("/Configurator/Configurations", () => Api.Ok(new { configurations = state.Configurations }));

            app.MapPost("/GiftCode/Exchange", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<CodeRequest>(request);
                if (error != null) return error;
                if (string.IsNullOrEmpty(body.Code) || !state.GiftCodes.TryGetValue(body.Code, out var gift))
                    return Api.Error(404, "Unknown gift code: " + body.Code);
                return Api.Ok(gift);
            });

            app.MapPost("/Questionnaire/GetByUrl", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<UrlRequest>(request);
                if (error != null) return error;
                return Find(state, body.Url, out var info) ? Api.Ok(info) : Api.Error(404, "Unknown questionnaire: " + body.Url);
            });

            app.MapPost("/Questionnaire/AnswerStatus", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<UrlRequest>(request);
                if (error != null) return error;
                if (!Find(state, body.Url, out _)) return Api.Error(404, "Unknown questionnaire: " + body.Url);
                return Api.Ok(new { answered = state.HasAnswered(Api.Player(request), body.Url) });
            });

            // Not a client operation: the questionnaire page's side, which records the caller's answer.
            app.MapPost("/Questionnaire/Answer", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<UrlRequest>(request);
                if (error != null) return error;
                if (!Find(state, body.Url, out _)) return Api.Error(404, "Unknown questionnaire: " + body.Url);
                state.RecordAnswer(Api.Player(request), body.Url);
                return Api.Ok(new { answered = true });
            });

            app.MapPost("/Time/UtcNow", () =>
                Api.Ok(new { time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(System.Globalization.CultureInfo.InvariantCulture) }));
        }

        static bool Find(BackendState state, string url, out QuestionnaireEntry info)
        {
            info = null;
            return !string.IsNullOrEmpty(url) && state.Questionnaires.TryGetValue(url, out info);
        }
    }
}
