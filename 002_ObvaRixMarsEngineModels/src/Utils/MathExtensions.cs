namespace ObvaRix.Mars.Engine.Utils
{
    public static class MathExtensions
    {
        /// <summary>
        /// Unclamped: t 0 gives a, t 1 gives b, e.g. 100 to 40 at 0.5 gives 70.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
