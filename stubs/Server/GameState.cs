// Stand-in for the game's own backend data (GameSave, Activity and DailyChallenge services): the
// players' save summaries and feature toggles, the lamp activity with its invite codes and assists,
// and the daily challenges, whose settings follow from the day, with every player's runs. In
// memory; the error numbers are the client's CommonErrorCodes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BraroNia.Backend
{
    public static class GameErrors
    {
        public const int InvalidInput = 1;
        public const int NotFound = 2;
        public const int AlreadyExists = 3;
    }

    /// <summary>What a player's game save holds, as the summary reports it (set by tests or a run).</summary>
    public sealed class GameSaveEntry
    {
        public int HeroCommonPieces { get; set; }
        public int SkinCommonPieces { get; set; }
        public int AsuraPowerPoint { get; set; }
    }

    public sealed class LampEntry
    {
        public string InviteCode { get; internal set; }
        /// <summary>Whose codes this player has used (player ids).</summary>
        public HashSet<long> Assisted { get; } = new HashSet<long>();
        public int BeAssistedCount { get; internal set; }
    }

    public sealed class ChallengeRun
    {
        public string RunId { get; internal set; }
        public long Player { get; internal set; }
        public string ChallengeId { get; internal set; }
        public DateTimeOffset StartTime { get; internal set; }
        public bool Submitted { get; internal set; }
        public long Score { get; internal set; }
        public long ClearTimeMs { get; internal set; }
        public DateTimeOffset ScoreAt { get; internal set; }
    }

    /// <summary>A day's challenge: every setting follows from the date.</summary>
    public sealed class DailyChallengeDay
    {
        public DailyChallengeDay(DateTime date, string configVersion, IReadOnlyList<string> characters)
        {
            Date = date.Date;
            ChallengeId = "dc-" + Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            var week = ISOWeek.GetWeekOfYear(Date);
            SeasonId = ISOWeek.GetYear(Date).ToString(CultureInfo.InvariantCulture) + "-W" + week.ToString("00", CultureInfo.InvariantCulture);
            ConfigVersion = configVersion;
            var random = new Random(Date.Year * 10000 + Date.Month * 100 + Date.Day);
            DailySeed = random.Next();
            MapSeed = random.Next();
            CharacterId = characters.Count == 0 ? null : characters[random.Next(characters.Count)];
            IsHspEnabled = random.Next(2) == 1;
            IsEnableRottenLand = random.Next(2) == 1;
            HspSkinId = IsHspEnabled ? "hsp-skin-" + random.Next(1, 4) : null;
            AsuraBudget = 100 * random.Next(1, 11);
            SixCycleOrbType = random.Next(6);
            SixCycleType = random.Next(6);
            SixCycleSelectCount = random.Next(1, 4);
            EsrSelectCount = random.Next(1, 4);
            // Harder towards the end of the week.
            DifficultyLevel = 1 + ((int)Date.DayOfWeek + 6) % 7 / 2;
        }

        public DateTime Date { get; }
        public string ChallengeId { get; }
        public string SeasonId { get; }
        public string ConfigVersion { get; }
        public int DailySeed { get; }
        public int MapSeed { get; }
        public string CharacterId { get; }
        public bool IsHspEnabled { get; }
        public bool IsEnableRottenLand { get; }
        public string HspSkinId { get; }
        public int AsuraBudget { get; }
        public int SixCycleOrbType { get; }
        public int SixCycleType { get; }
        public int SixCycleSelectCount { get; }
        public int EsrSelectCount { get; }
        public int DifficultyLevel { get; }
        public DateTimeOffset Start => new DateTimeOffset(Date, TimeSpan.Zero);
    }

    public sealed class GameStore
    {
        readonly object sync = new object();
        readonly Dictionary<long, LampEntry> lamps = new Dictionary<long, LampEntry>();
        readonly List<ChallengeRun> runs = new List<ChallengeRun>();

        /// <summary>Player id → save; a player without one has an empty save.</summary>
        public Dictionary<long, GameSaveEntry> Saves { get; } = new Dictionary<long, GameSaveEntry>();
        public bool IsOpenAutoSync { get; set; } = true;

        public string LampActivityName { get; set; } = "Lamp";
        public int LampRubsPerDay { get; set; } = 1;
        public int MaxInviteAssists { get; set; } = 5;
        /// <summary>The progress each reward needs, in order.</summary>
        public int[] LampRewardSteps { get; set; } = { 1, 3, 5 };
        public string GameDownloadUrl { get; set; } = "https://game.example/download";

        public string ChallengeConfigVersion { get; set; } = "1";
        public int ChallengeAttemptsPerDay { get; set; } = 3;
        public List<string> ChallengeCharacters { get; } = new List<string> { "hero-1", "hero-2", "hero-3" };
        /// <summary>Players banned from the current week's challenges.</summary>
        public HashSet<long> ChallengeBanned { get; } = new HashSet<long>();
        /// <summary>Where "today" comes from (tests may move it).</summary>
        public Func<DateTimeOffset> Now { get; set; } = () => DateTimeOffset.UtcNow;

        public GameSaveEntry Save(long player)
        {
            lock (sync) return Saves.TryGetValue(player, out var save) ? save : new GameSaveEntry();
        }

        /// <summary>The player's lamp entry, made with its invite code on first use.</summary>
        public LampEntry Lamp(long player)
        {
            lock (sync)
            {
                if (!lamps.TryGetValue(player, out var lamp))
                    lamps[player] = lamp = new LampEntry { InviteCode = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant() };
                return lamp;
            }
        }

        /// <summary>/Activity/InviteCodeAssist: once per code owner, not one's own, up to the owner's MaxInviteAssists.</summary>
        public void Assist(long player, string inviteCode)
        {
            lock (sync)
            {
                var owner = lamps.FirstOrDefault(p => string.Equals(p.Value.InviteCode, inviteCode?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (owner.Value == null) throw new BackendError(GameErrors.NotFound, "Unknown invite code: " + inviteCode, 404);
                if (owner.Key == player) throw new BackendError(GameErrors.InvalidInput, "That is the player's own code");
                var me = Lamp(player);
                if (me.Assisted.Contains(owner.Key)) throw new BackendError(GameErrors.AlreadyExists, "Already assisted");
                if (owner.Value.BeAssistedCount >= MaxInviteAssists) throw new BackendError(GameErrors.InvalidInput, "The code's owner has all the assists");
                me.Assisted.Add(owner.Key);
                owner.Value.BeAssistedCount++;
            }
        }

        public DailyChallengeDay Day(DateTimeOffset at) => new DailyChallengeDay(at.UtcDateTime, ChallengeConfigVersion, ChallengeCharacters);

        /// <summary>The player's runs of the challenge (started, submitted or not).</summary>
        public List<ChallengeRun> Runs(long player, string challengeId)
        {
            lock (sync) return runs.Where(r => r.Player == player && r.ChallengeId == challengeId).ToList();
        }

        /// <summary>/DailyChallenge/Start: one of today's attempts, unless spent or banned this week.</summary>
        public ChallengeRun Start(long player)
        {
            var now = Now();
            var day = Day(now);
            lock (sync)
            {
                if (ChallengeBanned.Contains(player)) throw new BackendError(GameErrors.InvalidInput, "Banned this week", 403);
                if (Runs(player, day.ChallengeId).Count >= ChallengeAttemptsPerDay) throw new BackendError(GameErrors.InvalidInput, "No attempts left today");
                var run = new ChallengeRun { RunId = Guid.NewGuid().ToString("N"), Player = player, ChallengeId = day.ChallengeId, StartTime = now };
                runs.Add(run);
                return run;
            }
        }

        /// <summary>/DailyChallenge/SubmitResult: once per started run of the current config. Answers the best before and after.</summary>
        public (ChallengeRun Before, ChallengeRun After) Submit(long player, string challengeId, string runId, string configVersion, long score, long clearTimeMs, DateTimeOffset scoreAt)
        {
            lock (sync)
            {
                var run = runs.FirstOrDefault(r => r.RunId == runId && r.Player == player && r.ChallengeId == challengeId)
                    ?? throw new BackendError(GameErrors.NotFound, "No such run: " + runId, 404);
                if (run.Submitted) throw new BackendError(GameErrors.AlreadyExists, "The run was submitted before");
                if (configVersion != ChallengeConfigVersion) throw new BackendError(GameErrors.InvalidInput, "Config version " + ChallengeConfigVersion + " is current");
                if (score < 0 || clearTimeMs <= 0) throw new BackendError(GameErrors.InvalidInput, "Invalid score or clear time");
                var before = Best(Runs(player, challengeId));
                run.Submitted = true;
                run.Score = score;
                run.ClearTimeMs = clearTimeMs;
                run.ScoreAt = scoreAt == default ? Now() : scoreAt;
                return (before, Best(Runs(player, challengeId)));
            }
        }

        /// <summary>The best submitted run: the highest score, then the fastest clear.</summary>
        public static ChallengeRun Best(IEnumerable<ChallengeRun> runs) =>
            runs.Where(r => r.Submitted).OrderByDescending(r => r.Score).ThenBy(r => r.ClearTimeMs).FirstOrDefault();

        /// <summary>Every player's best of the challenge, best first.</summary>
        public List<ChallengeRun> Ranking(string challengeId)
        {
            lock (sync)
                return runs.Where(r => r.ChallengeId == challengeId).GroupBy(r => r.Player)
                    .Select(Best).Where(r => r != null)
                    .OrderByDescending(r => r.Score).ThenBy(r => r.ClearTimeMs).ToList();
        }

        /// <summary>Player → the sum of their daily bests over the days given.</summary>
        public Dictionary<long, long> WeeklyScores(IEnumerable<DailyChallengeDay> days)
        {
            var scores = new Dictionary<long, long>();
            foreach (var day in days)
                foreach (var best in Ranking(day.ChallengeId))
                    scores[best.Player] = scores.GetValueOrDefault(best.Player) + best.Score;
            return scores;
        }

        /// <summary>The days of the week (Monday first) that holds at, up to at's day.</summary>
        public List<DailyChallengeDay> Week(DateTimeOffset at)
        {
            var today = at.UtcDateTime.Date;
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            return Enumerable.Range(0, (today - monday).Days + 1).Select(i => Day(new DateTimeOffset(monday.AddDays(i), TimeSpan.Zero))).ToList();
        }
    }
}
