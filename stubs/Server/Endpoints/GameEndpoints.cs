// Stand-in for the game's own backend services, as GameSaveClient, ActivityClient and
// DailyChallengeClient call them (BackendState.Game): the signed-in player's save summary and the
// feature toggles, the lamp activity and invite-code assists, and the daily challenge (today's
// settings, runs and results, the player's status, the week's summary). Every call needs the
// bearer token of a live session (401).
using System;
using System.Linq;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class GameEndpoints
    {
        sealed class AssistBody
        {
            [JsonPropertyName("inviteCode")] public string InviteCode { get; set; }
        }

        sealed class ResultBody
        {
            [JsonPropertyName("challengeId")] public string ChallengeId { get; set; }
            [JsonPropertyName("runId")] public string RunId { get; set; }
            [JsonPropertyName("configVersion")] public string ConfigVersion { get; set; }
            [JsonPropertyName("score")] public long Score { get; set; }
            [JsonPropertyName("clearTimeMs")] public long ClearTimeMs { get; set; }
            [JsonPropertyName("scoreAt")] public DateTimeOffset ScoreAt { get; set; }
        }

        /// <summary>ClaimedRewardStatus numbers.</summary>
        const int NotAvailable = 1, Available = 2;

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            var game = state.Game;

            app.MapPost("/GameSave/GetSummary", (HttpRequest request) => Api.Run(() =>
            {
                var player = Player(request, state);
                var save = game.Save(player);
                Guid.TryParse(request.Headers["x-distro-id"].ToString(), out var distro);
                return new
                {
                    pid = player,
                    distroId = distro,
                    gameVersion = request.Headers["x-game-version"].ToString(),
                    heroCommonPieces = save.HeroCommonPieces,
                    skinCommonPieces = save.SkinCommonPieces,
                    asuraPowerPoint = save.AsuraPowerPoint,
                };
            }));

            app.MapPost("/GameSave/GetFeatureToggles", (HttpRequest request) => Api.Run(() =>
            {
                Player(request, state);
                return new { isOpenAutoSync = game.IsOpenAutoSync };
            }));

            app.MapPost("/Activity/GetLampActivityInfo", (HttpRequest request) =>
                Api.Run(() => Lamp(game, Player(request, state))));

            app.MapPost("/Activity/InviteCodeAssist", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<AssistBody>(request);
                return error ?? Api.Run(() =>
                {
                    var player = Player(request, state);
                    game.Assist(player, body.InviteCode);
                    return Lamp(game, player);
                });
            });

            app.MapPost("/DailyChallenge/GetToday", (HttpRequest request) => Api.Run(() =>
            {
                Player(request, state);
                var day = game.Day(game.Now());
                return new
                {
                    challengeId = day.ChallengeId,
                    seasonId = day.SeasonId,
                    date = day.Start,
                    configVersion = day.ConfigVersion,
                    dailySeed = day.DailySeed,
                    mapSeed = day.MapSeed,
                    characterId = day.CharacterId,
                    isHspEnabled = day.IsHspEnabled,
                    isEnableRottenLand = day.IsEnableRottenLand,
                    hspSkinId = day.HspSkinId,
                    asuraBudget = day.AsuraBudget,
                    sixCycleOrbType = day.SixCycleOrbType,
                    sixCycleType = day.SixCycleType,
                    sixCycleSelectCount = day.SixCycleSelectCount,
                    esrSelectCount = day.EsrSelectCount,
                    difficultyLevel = day.DifficultyLevel,
                };
            }));

            app.MapPost("/DailyChallenge/Start", (HttpRequest request) => Api.Run(() =>
            {
                var run = game.Start(Player(request, state));
                return new { challengeId = run.ChallengeId, configVersion = game.ChallengeConfigVersion, runId = run.RunId, startTime = run.StartTime };
            }));

            app.MapPost("/DailyChallenge/SubmitResult", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<ResultBody>(request);
                return error ?? Api.Run(() =>
                {
                    var (before, best) = game.Submit(Player(request, state), body.ChallengeId, body.RunId, body.ConfigVersion, body.Score, body.ClearTimeMs, body.ScoreAt);
                    return new { isBestUpdated = before != best, bestScore = best.Score, bestClearTimeMs = best.ClearTimeMs, bestScoreAt = best.ScoreAt };
                });
            });

            app.MapPost("/DailyChallenge/GetPlayerStatus", (HttpRequest request) => Api.Run(() =>
            {
                var player = Player(request, state);
                var now = game.Now();
                var day = game.Day(now);
                var runs = game.Runs(player, day.ChallengeId);
                var best = GameStore.Best(runs);
                var weekly = game.WeeklyScores(game.Week(now));
                var mine = weekly.TryGetValue(player, out var score) ? score : (long?)null;
                return new
                {
                    challengeId = day.ChallengeId,
                    usedAttempts = runs.Count,
                    remainingAttempts = Math.Max(0, game.ChallengeAttemptsPerDay - runs.Count),
                    bestScore = best?.Score ?? 0,
                    bestClearTimeMs = best?.ClearTimeMs ?? 0,
                    bestScoreAt = best?.ScoreAt,
                    weeklyScore = mine,
                    weeklyRank = mine == null ? null : (int?)(weekly.Values.Count(s => s > mine) + 1),
                    isBannedInCurrentWeek = game.ChallengeBanned.Contains(player),
                };
            }));

            app.MapPost("/DailyChallenge/GetWeekSummary", (HttpRequest request) => Api.Run(() =>
            {
                var player = Player(request, state);
                var thisWeek = game.Week(game.Now());
                var lastWeek = game.Week(thisWeek[0].Start.AddDays(-1));
                return new
                {
                    items = thisWeek.Select(d => Summary(game, player, d)).ToList(),
                    lastWeekItems = lastWeek.Select(d => Summary(game, player, d)).ToList(),
                };
            }));
        }

        static long Player(HttpRequest request, BackendState state) => Api.Session(request, state).Account.Id;

        /// <summary>LampActivityInfoResponse: each assist received is a rub more and a step of progress.</summary>
        static object Lamp(GameStore game, long player)
        {
            var lamp = game.Lamp(player);
            return new
            {
                playerId = player,
                activityName = game.LampActivityName,
                remainingRubCount = game.LampRubsPerDay + lamp.BeAssistedCount,
                assistCount = lamp.Assisted.Count,
                beAssistedCount = lamp.BeAssistedCount,
                maxInviteAssists = game.MaxInviteAssists,
                myInviteCode = lamp.InviteCode,
                currentProgress = lamp.BeAssistedCount,
                rewardsStatus = game.LampRewardSteps.Select(step => lamp.BeAssistedCount >= step ? Available : NotAvailable).ToList(),
                gameDownloadUrl = game.GameDownloadUrl,
            };
        }

        /// <summary>DailyChallengeWeekSummaryItem: top20LineClearTimeMs is the 20th best's clear time, once 20 players have one.</summary>
        static object Summary(GameStore game, long player, DailyChallengeDay day)
        {
            var ranking = game.Ranking(day.ChallengeId);
            var mine = ranking.FirstOrDefault(r => r.Player == player);
            return new
            {
                challengeId = day.ChallengeId,
                configVersion = day.ConfigVersion,
                startTime = day.Start,
                myBestScore = mine?.Score,
                myBestClearTimeMs = mine?.ClearTimeMs,
                scoreAt = mine?.ScoreAt,
                top20LineClearTimeMs = ranking.Count >= 20 ? ranking[19].ClearTimeMs : (long?)null,
                characterId = day.CharacterId,
            };
        }
    }
}
