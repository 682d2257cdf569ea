using System;

namespace ObvaRix.Mars.Engine.Utils
{
    public static class Randoms
    {
        private static readonly Random Generator = new Random();

        /// <summary>
        /// Lower-case hex characters of a new Guid, so size is at most 32.
        /// </summary>
        public static string RandomStringSimple(int size = 12)
        {
            return Guid.NewGuid().ToString("N").Substring(0, size);
        }

        /// <summary>
        /// A float in [min, max).
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float) Generator.NextDouble() * (max - min);
        }
    }
}
