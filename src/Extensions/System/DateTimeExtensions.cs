using System;

namespace Extensions.System
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Milliseconds since 1970-01-01; the Kind is ignored, so pass a UTC time.
        /// </summary>
        public static long ToUnixMillisecs(this DateTime dateTime)
        {
            return (long)(dateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }
}
