// Stand-in for the game backend's arena data: the open rooms in memory, who hosts and joined them,
// their rounds and the reports on their members, with the arena's error numbers (the client's
// ArenaErrorCode).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace BraroNia.Backend
{
    public static class ArenaErrors
    {
        public const int InvalidInput = 1;
        public const int GameVersionGtArenaOwner = 20003;
        public const int GameVersionLtArenaOwner = 20004;
        public const int RoomNotFound = 20005;
        public const int InvalidArena = 20007;
        public const int DuplicatedReport = 20008;
        public const int InvalidRound = 20009;
    }

    /// <summary>The client's IntFilter: every bound that is set must hold.</summary>
    public sealed class ArenaIntFilter
    {
        [JsonPropertyName("equals")] public int? EqualTo { get; set; }
        [JsonPropertyName("not")] public int? Not { get; set; }
        [JsonPropertyName("has")] public List<int> Has { get; set; }
        [JsonPropertyName("notIn")] public List<int> NotIn { get; set; }
        [JsonPropertyName("lt")] public int? Lt { get; set; }
        [JsonPropertyName("lte")] public int? Lte { get; set; }
        [JsonPropertyName("gt")] public int? Gt { get; set; }
        [JsonPropertyName("gte")] public int? Gte { get; set; }

        public bool Matches(int v) =>
            (EqualTo == null || v == EqualTo) && (Not == null || v != Not) && (Has == null || Has.Contains(v)) &&
            (NotIn == null || !NotIn.Contains(v)) && (Lt == null || v < Lt) && (Lte == null || v <= Lte) &&
            (Gt == null || v > Gt) && (Gte == null || v >= Gte);
    }

    public sealed class ArenaRoomInfo
    {
        [JsonPropertyName("shura")] public int Shura { get; set; }
        [JsonPropertyName("shuraRange")] public ArenaIntFilter ShuraRange { get; set; }
        [JsonPropertyName("capacity")] public int Capacity { get; set; }
        [JsonPropertyName("mode")] public int Mode { get; set; }
    }

    public sealed class ArenaLocation
    {
        [JsonPropertyName("lng")] public float Lng { get; set; }
        [JsonPropertyName("lat")] public float Lat { get; set; }
    }

    public sealed class ArenaMember
    {
        [JsonPropertyName("playerId")] public long PlayerId { get; set; }
        [JsonPropertyName("channel")] public string Channel { get; set; }
        [JsonPropertyName("deviceId")] public string DeviceId { get; set; }
    }

    public sealed class ArenaReport
    {
        public long Reporter { get; internal set; }
        public string ReporterDeviceId { get; internal set; }
        public int Round { get; internal set; }
        public ArenaMember Target { get; internal set; }
        /// <summary>The client's ReportType number.</summary>
        public int ReportType { get; internal set; }
        public string Message { get; internal set; }
    }

    public sealed class ArenaRoom
    {
        public string RoomId { get; internal set; }
        public long Host { get; internal set; }
        public string HostVersion { get; internal set; }
        public ArenaRoomInfo Payload { get; internal set; }
        public bool IsPublic { get; internal set; }
        public ArenaLocation Location { get; internal set; }
        /// <summary>The host first, then who matched in.</summary>
        public List<long> Players { get; } = new List<long>();
        /// <summary>The last round started (0: none yet) and whether it is still running.</summary>
        public int Round { get; internal set; }
        public bool RoundRunning { get; internal set; }
        /// <summary>Round → the members its start named.</summary>
        public Dictionary<int, List<ArenaMember>> RoundMembers { get; } = new Dictionary<int, List<ArenaMember>>();
        public List<ArenaReport> Reports { get; } = new List<ArenaReport>();
    }

    /// <summary>The rooms. Safe to call from tests while the server runs.</summary>
    public sealed class ArenaStore
    {
        readonly object sync = new object();
        readonly Dictionary<string, ArenaRoom> rooms = new Dictionary<string, ArenaRoom>();

        public ArenaRoom Find(string roomId)
        {
            lock (sync) return roomId != null && rooms.TryGetValue(roomId, out var room) ? room : null;
        }

        public ArenaRoom Create(long host, string version, ArenaRoomInfo payload, bool isPublic, ArenaLocation location)
        {
            if (payload == null || payload.Capacity < 2) throw Error(ArenaErrors.InvalidInput, "A room holds at least two players");
            var room = new ArenaRoom
            {
                RoomId = Guid.NewGuid().ToString("N"), Host = host, HostVersion = version ?? "",
                Payload = payload, IsPublic = isPublic, Location = location,
            };
            room.Players.Add(host);
            lock (sync) rooms[room.RoomId] = room;
            return room;
        }

        /// <summary>/Arena/Find: a room by id, if the caller's game version is the host's.</summary>
        public ArenaRoom Open(string roomId, string version)
        {
            var room = Find(roomId) ?? throw Error(ArenaErrors.RoomNotFound, "No such room: " + roomId, 404);
            var order = CompareVersions(version, room.HostVersion);
            if (order != 0)
                throw Error(order > 0 ? ArenaErrors.GameVersionGtArenaOwner : ArenaErrors.GameVersionLtArenaOwner,
                    "The host plays version " + room.HostVersion);
            return room;
        }

        /// <summary>
        /// /Arena/MatchArena: the nearest public room of the host's game version, the mode and one of
        /// the capacities, with a free place, whose shura fits the caller's range and whose range
        /// takes the caller's shura; the caller joins it.
        /// </summary>
        public ArenaRoom Match(long player, string version, int shura, ArenaIntFilter range, int mode, ArenaLocation at, ICollection<int> capacities)
        {
            lock (sync)
            {
                var room = rooms.Values
                    .Where(r => r.IsPublic && r.Payload.Mode == mode && capacities != null && capacities.Contains(r.Payload.Capacity)
                        && !r.Players.Contains(player) && r.Players.Count < r.Payload.Capacity
                        && CompareVersions(version, r.HostVersion) == 0
                        && (range == null || range.Matches(r.Payload.Shura))
                        && (r.Payload.ShuraRange == null || r.Payload.ShuraRange.Matches(shura)))
                    .OrderBy(r => Distance(r.Location, at))
                    .FirstOrDefault() ?? throw Error(ArenaErrors.RoomNotFound, "No open room fits", 404);
                room.Players.Add(player);
                return room;
            }
        }

        public ArenaRoom Update(long player, string roomId, ArenaRoomInfo payload, bool isPublic)
        {
            var room = Find(roomId) ?? throw Error(ArenaErrors.RoomNotFound, "No such room: " + roomId, 404);
            lock (sync)
            {
                if (room.Host != player) throw Error(ArenaErrors.InvalidArena, "Only the host updates a room", 403);
                if (payload == null || payload.Capacity < room.Players.Count)
                    throw Error(ArenaErrors.InvalidInput, "The room holds " + room.Players.Count + " players");
                room.Payload = payload;
                room.IsPublic = isPublic;
            }
            return room;
        }

        /// <summary>/Arena/Submit: rounds start one after another (from 1), each ends before the next starts.</summary>
        public void Submit(string roomId, int round, int eventType, List<ArenaMember> members)
        {
            var room = Find(roomId) ?? throw Error(ArenaErrors.RoomNotFound, "No such room: " + roomId, 404);
            lock (sync)
            {
                var start = eventType == 0;
                if (start ? round != room.Round + 1 || room.RoundRunning : round != room.Round || !room.RoundRunning)
                    throw Error(ArenaErrors.InvalidRound, (start ? "Cannot start round " : "Cannot end round ") + round);
                room.Round = round;
                room.RoundRunning = start;
                if (start) room.RoundMembers[round] = members ?? new List<ArenaMember>();
            }
        }

        /// <summary>/Arena/ConfirmReport: on a member of a started round, once per reporter, target and round.</summary>
        public ArenaReport Report(long reporter, string roomId, int round, string reporterDevice, string targetDevice, long targetPlayer, int type, string message)
        {
            var room = Find(roomId) ?? throw Error(ArenaErrors.RoomNotFound, "No such room: " + roomId, 404);
            lock (sync)
            {
                if (!room.RoundMembers.TryGetValue(round, out var members)) throw Error(ArenaErrors.InvalidRound, "Round " + round + " has not started");
                var target = members.FirstOrDefault(m => targetDevice != null ? m.DeviceId == targetDevice : m.PlayerId == targetPlayer)
                    ?? throw Error(ArenaErrors.InvalidInput, "The target was not in round " + round);
                if (room.Reports.Any(r => r.Round == round && r.ReporterDeviceId == reporterDevice && r.Target == target))
                    throw Error(ArenaErrors.DuplicatedReport, "Already reported");
                var report = new ArenaReport { Reporter = reporter, ReporterDeviceId = reporterDevice, Round = round, Target = target, ReportType = type, Message = message };
                room.Reports.Add(report);
                return report;
            }
        }

        static int CompareVersions(string a, string b) =>
            Version.TryParse(a, out var va) && Version.TryParse(b, out var vb) ? va.CompareTo(vb) : Math.Sign(string.CompareOrdinal(a ?? "", b ?? ""));

        static double Distance(ArenaLocation a, ArenaLocation b) =>
            a == null || b == null ? double.MaxValue : Math.Pow(a.Lng - b.Lng, 2) + Math.Pow(a.Lat - b.Lat, 2);

        static BackendError Error(int error, string message, int status = 400) => new BackendError(error, message, status);
    }
}
