// Stand-in for UnityEngine.Random (Unity engine): the random numbers and colors the project asks for.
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

        /// <summary>A random opaque color: hue, saturation and value each in [0, 1].</summary>
        public static Color ColorHSV()
        {
            var h = value * 6f;
            var s = value;
            var v = value;
            var sector = Mathf.FloorToInt(h) % 6;
            var f = h - Mathf.FloorToInt(h);
            float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
            switch (sector)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }
    }
}
