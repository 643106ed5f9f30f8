// Stand-in for the backend's Agreement service, as the client's privacy part calls it: the agreements in force, and each
// agreement's page (HTML) at the url that the answer names on this server.
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class AgreementEndpoints
    {
        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            // No agreements set: the service is down.
            app.MapGet("/Agreement/Agreements", (HttpRequest request) =>
            {
                var set = state.Agreement;
                if (set == null) return Api.Error(503, "Agreements unavailable");
                var site = request.Scheme + "://" + request.Host;
                return Api.Ok(new
                {
                    id = set.Id,
                    modalConfig = set.ModalConfig,
                    agreements = set.Agreements.Select(a => new { name = a.Name, url = site + "/Agreement/Pages/" + a.Page, isAuthorized = a.IsAuthorized }),
                });
            });

            app.MapGet("/Agreement/Pages/{page}", (string page) =>
            {
                var entry = state.Agreement?.Agreements.FirstOrDefault(a => a.Page == page);
                if (entry == null) return Results.NotFound();
                var name = WebUtility.HtmlEncode(entry.Name);
                return Results.Content("<html><head><title>" + name + "</title></head><body><h1>" + name + "</h1></body></html>", "text/html");
            });
        }
    }
}
