using System;

namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    /// Unix time in milliseconds to and from local DateTime, so that FrequentCheckUtil can group
    /// Unix click times in millisecond windows.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime ToDateTime(this long unixMilliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixMilliseconds).LocalDateTime;
        }

        /// <summary>
        /// A Local or Unspecified DateTime is taken as local time, a Utc one as UTC.
        /// </summary>
        public static long Unix(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
        }
    }
}
