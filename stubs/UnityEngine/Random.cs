// Stand-in for UnityEngine.Random (Unity engine): the random numbers the project asks for.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>Seeds the generator, as Unity's Random.InitState does.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>An int in [min, max); equal bounds return the bound, as in Unity.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>A float in [min, max], as in Unity.</summary>
        public static float Range(float min, float max)
        {
            return min + (float) generator.NextDouble() * (max - min);
        }

        public static float value
        {
            get { return (float) generator.NextDouble(); }
        }
    }
}
