// Stand-in for the game backend's Arena service, as ArenaClient calls it: rooms that the
// signed-in player creates, finds or is matched into (BackendState.Arena), the host's updates,
// round starts and ends, and reports on a round's members. The caller's game version is the
// x-game-version header. Every call needs the bearer token of a live session (401).
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class ArenaEndpoints
    {
        sealed class CreateBody
        {
            [JsonPropertyName("payload")] public ArenaRoomInfo Payload { get; set; }
            [JsonPropertyName("location")] public ArenaLocation Location { get; set; }
            [JsonPropertyName("isPublic")] public bool IsPublic { get; set; }
        }

        sealed class RoomBody
        {
            [JsonPropertyName("roomId")] public string RoomId { get; set; }
        }

        sealed class MatchBody
        {
            [JsonPropertyName("shura")] public int Shura { get; set; }
            [JsonPropertyName("shuraRange")] public ArenaIntFilter ShuraRange { get; set; }
            [JsonPropertyName("mode")] public int Mode { get; set; }
            [JsonPropertyName("location")] public ArenaLocation Location { get; set; }
            [JsonPropertyName("capacities")] public List<int> Capacities { get; set; }
        }

        sealed class UpdateBody
        {
            [JsonPropertyName("roomId")] public string RoomId { get; set; }
            [JsonPropertyName("data")] public UpdateData Data { get; set; }
        }

        sealed class UpdateData
        {
            [JsonPropertyName("payload")] public ArenaRoomInfo Payload { get; set; }
            [JsonPropertyName("ispublic")] public bool IsPublic { get; set; }
        }

        sealed class SubmitBody
        {
            [JsonPropertyName("roomId")] public string RoomId { get; set; }
            [JsonPropertyName("round")] public int Round { get; set; }
            [JsonPropertyName("eventType")] public int EventType { get; set; }
            [JsonPropertyName("memberInfos")] public List<ArenaMember> MemberInfos { get; set; }
        }

        sealed class ReportBody
        {
            [JsonPropertyName("roomId")] public string RoomId { get; set; }
            [JsonPropertyName("round")] public int Round { get; set; }
            [JsonPropertyName("reporterDeviceId")] public string ReporterDeviceId { get; set; }
            [JsonPropertyName("targetDeviceId")] public string TargetDeviceId { get; set; }
            [JsonPropertyName("targetPlayerId")] public long TargetPlayerId { get; set; }
            [JsonPropertyName("reportType")] public int ReportType { get; set; }
            [JsonPropertyName("message")] public string Message { get; set; }
        }

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            var arena = state.Arena;

            app.MapPost("/Arena/Create", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<CreateBody>(request);
                return error ?? Api.Run(() =>
                    Joinable(request, arena.Create(Player(request, state), Version(request), body.Payload, body.IsPublic, body.Location)));
            });

            app.MapPost("/Arena/Find", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<RoomBody>(request);
                return error ?? Api.Run(() =>
                {
                    Player(request, state);
                    return Joinable(request, arena.Open(body.RoomId, Version(request)));
                });
            });

            app.MapPost("/Arena/MatchArena", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<MatchBody>(request);
                return error ?? Api.Run(() => Joinable(request,
                    arena.Match(Player(request, state), Version(request), body.Shura, body.ShuraRange, body.Mode, body.Location, body.Capacities)));
            });

            app.MapPost("/Arena/Update", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<UpdateBody>(request);
                return error ?? Api.Run(() => Joinable(request,
                    arena.Update(Player(request, state), body.RoomId, body.Data?.Payload, body.Data?.IsPublic ?? false)));
            });

            app.MapPost("/Arena/Submit", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<SubmitBody>(request);
                return error ?? Api.Run(() =>
                {
                    Player(request, state);
                    arena.Submit(body.RoomId, body.Round, body.EventType, body.MemberInfos);
                    return new { };
                });
            });

            app.MapPost("/Arena/ConfirmReport", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<ReportBody>(request);
                return error ?? Api.Run(() =>
                {
                    arena.Report(Player(request, state), body.RoomId, body.Round, body.ReporterDeviceId,
                        body.TargetDeviceId, body.TargetPlayerId, body.ReportType, body.Message);
                    return new { };
                });
            });
        }

        static long Player(HttpRequest request, BackendState state) => Api.Session(request, state).Account.Id;

        static string Version(HttpRequest request) => request.Headers["x-game-version"].ToString();

        /// <summary>JoinableArena: the room and where its players meet (this server's signaling path).</summary>
        static object Joinable(HttpRequest request, ArenaRoom room) => new
        {
            roomId = room.RoomId,
            signalingRoom = "arena-" + room.RoomId,
            signalingServer = "ws://" + request.Host + "/signaling",
            payload = room.Payload,
        };
    }
}
