/*
 * Exercises the generated arena, game-save, activity and daily-challenge clients against a backend
 * server started per test instance. All four are built with base URL "" on the core's own
 * HttpClient, so they send requests with whatever address, headers and context token the core's
 * client holds. SignIn registers a phone account and logs it in through the SDK, which makes that
 * account the one sending requests. Tests that need two players sign both in, act as the second,
 * then assign the first player's token back to core.Context.Token before acting as the first
 * again. Each test finally checks the responses and the server's recorded state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BraroNia.Arena.V2;
using BraroNia.Backend;
using BraroNia.Services.Core;
using Generated.LanreVio;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>
    /// The arena and game API clients as BraroNiaService builds them (base URL "", the core's HTTP
    /// client) against the backend stand-in, after a login through the user-auth client.
    /// </summary>
    public class ArenaAndGameClientsTests : IDisposable
    {
        readonly BackendServer server = BackendServer.Start();
        readonly BraroNiaServiceCore core;
        readonly ArenaClient arena;
        readonly GameSaveClient gameSave;
        readonly ActivityClient activity;
        readonly DailyChallengeClient daily;

        public ArenaAndGameClientsTests()
        {
            core = NewCore(server);
            // One HttpClient shared by all four clients, so a token change affects all of them.
            var http = core.Client.Client.AsHttpClient();
            arena = new ArenaClient("", http);
            gameSave = new GameSaveClient("", http);
            activity = new ActivityClient("", http);
            daily = new DailyChallengeClient("", http);
        }

        public void Dispose() => server.Dispose();

        /// <summary>Logs a new phone account in through the account SDK; its session is the one the clients send.</summary>
        (long Id, string Token) SignIn(string phone)
        {
            // Every account gets the same password; only the phone number tells them apart.
            server.State.Accounts.Add(phone: phone, password: "secret123");
            LogInThroughSdk(core, phone, "secret123");
            // Read after the login, so it is the account just signed in.
            var state = BraroNia.Services.Accounts.Sdk.AccountStateManager.Instance.State;
            return (state.User.Id, state.Session.Token);
        }

        /// <summary>
        /// Shura 10 needing at least 5 from a joining player, or no Shura limit when anyShura is
        /// set.
        /// </summary>
        static ArenaInfo Room(int capacity, bool anyShura = false) =>
            new ArenaInfo { Shura = 10, Capacity = capacity, Mode = 1, ShuraRange = anyShura ? new IntFilter() : new IntFilter { Gte = 5 } };

        [Fact]
        public void ArenaCreateFindMatchUpdateSubmitAndReport()
        {
            var host = SignIn("+86 13800000001");
            var created = Await(arena.CreateAsync(new ArenaCreateArgs { Payload = Room(2), IsPublic = true, Location = new Location { Lng = 1, Lat = 1 } }));
            var found = Await(arena.FindAsync(new ArenaFindArgs { RoomId = created.RoomId }));
            // From here on requests go out as the guest; the match finds the host's room because
            // its Shura 10 is within Lte 10 and the guest's 8 meets Gte 5.
            var guest = SignIn("+86 13800000002").Id;
            var matched = Await(arena.MatchArenaAsync(new MatchArenaArgs
            {
                Shura = 8, Mode = 1, Capacities = new Collection<int> { 2, 4 }, Location = new Location(), ShuraRange = new IntFilter { Lte = 10 },
            }));
            // Back to the host's token, since the update is done as the room's host.
            core.Context.Token = host.Token;
            var updated = Await(arena.UpdateAsync(new ArenaUpdateArgs { RoomId = created.RoomId, Data = new ArenaUpdateInput { Payload = Room(2, anyShura: true) } }));
            var roundMembers = new Collection<MemberInfo> { new MemberInfo { PlayerId = host.Id, DeviceId = "dev-h" }, new MemberInfo { PlayerId = guest, DeviceId = "dev-g" } };
            Await(arena.SubmitAsync(new SubmitArgs { RoomId = created.RoomId, Round = 1, EventType = SubmitEventType.RoundStart, MemberInfos = roundMembers }));
            Await(arena.ConfirmReportAsync(new ConfirmReportArgs { RoomId = created.RoomId, Round = 1, ReporterDeviceId = "dev-h", TargetPlayerId = guest, ReportType = ReportType.HighDelay }));
            Await(arena.SubmitAsync(new SubmitArgs { RoomId = created.RoomId, Round = 1, EventType = SubmitEventType.RoundEnd, MemberInfos = roundMembers }));

            Assert.Equal(created.RoomId, found.RoomId);
            Assert.Equal(created.RoomId, matched.RoomId);
            Assert.Equal(10, matched.Payload.Shura);
            // Updating with an empty filter clears the lower bound that Room set.
            Assert.Null(updated.Payload.ShuraRange.Gte);
            var room = server.State.Arena.Find(created.RoomId);
            // The host is listed first, then the guest who joined by matching.
            Assert.Equal(new[] { host.Id, guest }, room.Players);
            Assert.False(room.IsPublic);
            // The RoundEnd submit leaves no round running, and the single report names the guest.
            Assert.False(room.RoundRunning);
            Assert.Equal(guest, room.Reports.Single().Target.PlayerId);
        }

        [Fact]
        public void GameSaveSummaryAndFeatureToggles()
        {
            var player = SignIn("+86 13800000001").Id;
            // The save is keyed by player id, so it must be the signed-in player's id.
            server.State.Game.Saves[player] = new GameSaveEntry { HeroCommonPieces = 12, SkinCommonPieces = 3, AsuraPowerPoint = 40 };
            server.State.Game.IsOpenAutoSync = false;

            var summary = Await(gameSave.GetSummaryAsync());
            var toggles = Await(gameSave.GetFeatureTogglesAsync());

            Assert.Equal(player, summary.Pid);
            Assert.Equal(12, summary.HeroCommonPieces);
            Assert.Equal(40, summary.AsuraPowerPoint);
            Assert.Equal(core.Context.GameVersion, summary.GameVersion);
            // The summary's distro id is numeric and is compared as text with the context's.
            Assert.Equal(core.Context.DistroId, summary.DistroId.ToString());
            Assert.False(toggles.IsOpenAutoSync);
        }

        [Fact]
        public void LampActivityAndInviteCodeAssist()
        {
            var owner = SignIn("+86 13800000001");
            var code = Await(activity.GetLampActivityInfoAsync()).MyInviteCode;
            // The second player signing in makes the assist go out with their token.
            SignIn("+86 13800000002");

            var helper = Await(activity.InviteCodeAssistAsync(new InviteCodeAssistRequest { InviteCode = code }));
            // Back to the owner, whose activity info counts the assist.
            core.Context.Token = owner.Token;

            Assert.Equal(1, helper.AssistCount);
            Assert.Equal(1, Await(activity.GetLampActivityInfoAsync()).BeAssistedCount);
        }

        [Fact]
        public void DailyChallengeTodayStartSubmitStatusAndWeekSummary()
        {
            SignIn("+86 13800000001");
            var today = Await(daily.GetTodayAsync());
            var run = Await(daily.StartAsync(new DailyChallengeStartRequest()));
            var result = Await(daily.SubmitResultAsync(Result(run, 900, 60000)));
            var status = Await(daily.GetPlayerStatusAsync());
            var week = Await(daily.GetWeekSummaryAsync());

            Assert.Equal(today.ChallengeId, run.ChallengeId);
            Assert.True(result.IsBestUpdated);
            Assert.Equal(900, status.BestScore);
            Assert.Equal(1, status.UsedAttempts);
            // One run used and two left: this server allows three attempts a day.
            Assert.Equal(2, status.RemainingAttempts);
            Assert.Equal(900, status.WeeklyScore);
            Assert.Equal(1, status.WeeklyRank);
            Assert.Equal(900, week.Items.Single(i => i.ChallengeId == today.ChallengeId).MyBestScore);
            Assert.Equal(7, week.LastWeekItems.Count);
        }

        /// <summary>
        /// Copies the run's challenge, run id and config version so the submit refers to the run
        /// the server started.
        /// </summary>
        static DailyChallengeSubmitResultRequest Result(DailyChallengeStartResponse run, long score, long clearTimeMs) =>
            new DailyChallengeSubmitResultRequest
            {
                ChallengeId = run.ChallengeId, RunId = run.RunId, ConfigVersion = run.ConfigVersion,
                Score = score, ClearTimeMs = clearTimeMs, ScoreAt = DateTimeOffset.UtcNow,
            };
    }
}
