using System;

namespace ObvaRix.Mars.Engine.Utils
{
    public static class Time
    {
        /// <summary>
        /// Milliseconds since the Unix epoch, UTC.
        /// </summary>
        public static long UnixTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
