using System;

namespace CyriVio.MultiplatformSDK
{
    public static class Utilities
    {
        /// <summary>
        /// Whole seconds since the Unix epoch (1970-01-01 UTC).
        /// </summary>
        public static long TotalSeconds(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
