// Stand-in for CoreKit.Util.ThrottleUtils / ThrottleConfig: CoreKit's guard against calling an operation
// too often, by tag. A call that comes within DetectTimes ms of the previous one counts as rapid; a quiet
// gap of DeltaTimes ms sets the count back to 0. The call that brings the count to LimitCounts is refused
// and locks the tag for BaseLockTime ms, after which counting starts again. A tag never added is never
// refused.
using System;
using System.Collections.Generic;

namespace CoreKit.Util
{
    public class ThrottleConfig
    {
        public string Tag;
        /// <summary>The rapid calls counted so far (the starting count when added).</summary>
        public int CurrentCounts;
        /// <summary>Quiet time (ms) after which the count starts again from 0.</summary>
        public int DeltaTimes;
        /// <summary>A call within this many ms of the previous one counts as rapid.</summary>
        public int DetectTimes;
        /// <summary>The rapid call that reaches this count is refused.</summary>
        public int LimitCounts;
        /// <summary>How long (ms) the tag stays locked once refused.</summary>
        public int BaseLockTime;
    }

    public static class ThrottleUtils
    {
        sealed class Entry
        {
            public ThrottleConfig Config;
            public DateTime? LastCall;
            public DateTime LockedUntil;
        }

        static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

        /// <summary>Adds the tag, or replaces its config and starts its counting afresh.</summary>
        public static void AddThrottleMethod(ThrottleConfig config)
        {
            lock (entries) entries[config.Tag] = new Entry { Config = config };
        }

        /// <summary>Records a call of the tag; false when it is refused.</summary>
        public static bool CanExecute(string tag)
        {
            var now = DateTime.UtcNow;
            lock (entries)
            {
                if (tag == null || !entries.TryGetValue(tag, out var entry)) return true;
                var config = entry.Config;
                if (now < entry.LockedUntil) return false;

                if (entry.LastCall is DateTime last)
                {
                    var gap = (now - last).TotalMilliseconds;
                    if (gap >= config.DeltaTimes) config.CurrentCounts = 0;
                    else if (gap < config.DetectTimes) config.CurrentCounts++;
                }
                entry.LastCall = now;

                if (config.CurrentCounts >= config.LimitCounts)
                {
                    config.CurrentCounts = 0;
                    entry.LastCall = null;
                    entry.LockedUntil = now.AddMilliseconds(config.BaseLockTime);
                    return false;
                }

                return true;
            }
        }
    }
}
