using System;

namespace BraroNia.Services.Core.Libs
{
    public enum TimeUnit
    {
        /// <summary>No time to wait (zero or negative seconds).</summary>
        None,
        Minute,
        Hour,
        Day,
    }

    public static class TimeUtil
    {
        /// <summary>
        /// The largest unit from day down to minute that the seconds reach, and how many of it,
        /// rounded up so that waiting that long is enough: 90000 gives (Day, 2), 30 gives (Minute, 1).
        /// </summary>
        public static (TimeUnit unit, int gap) GetTimeMaxUnitFromDay2Minute(int seconds)
        {
            if (seconds <= 0)
            {
                return (TimeUnit.None, 0);
            }

            if (seconds >= 86400)
            {
                return (TimeUnit.Day, (int)Math.Ceiling(seconds / 86400d));
            }

            if (seconds >= 3600)
            {
                return (TimeUnit.Hour, (int)Math.Ceiling(seconds / 3600d));
            }

            return (TimeUnit.Minute, (int)Math.Ceiling(seconds / 60d));
        }
    }
}
