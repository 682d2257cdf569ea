using System;

namespace ObvaRix.Mars.Util
{
    public static class RichTime
    {
        /// <summary>
        /// Milliseconds since the Unix epoch, on the same clock as the engine's Time.UnixTime.
        /// </summary>
        public static long UnixTime()
        {
            return Engine.Utils.Time.UnixTime();
        }

        public static string mmss(TimeSpan time)
        {
            return string.Format("{0:00}:{1:00}", (int) time.TotalMinutes, time.Seconds);
        }

        public static string ss(TimeSpan time)
        {
            return ((int) Math.Ceiling(time.TotalSeconds)).ToString();
        }
    }
}
