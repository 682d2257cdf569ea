using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class RichRandom
    {
        public static int NextRange(int minValue, int maxValue)
        {
            return UnityEngine.Random.Range(minValue, maxValue);
        }

        public static float NextFloat()
        {
            // The range spans from float.MinValue to float.MaxValue, so results are almost never
            // small.
            double value = (new System.Random().NextDouble() * ((double)float.MaxValue - float.MinValue)) + float.MinValue;
            return (float)value;
        }

        public static Color NextColor()
        {
            return UnityEngine.Random.ColorHSV();
        }

        public static T GetRandomItem<T>(this IEnumerable<T> source)
        {
            var src = source as T[] ?? source.ToArray();
            // The float Range includes its upper bound; subtracting 0.5 keeps the truncated index
            // below Count. An empty source throws.
            int rand = (int)UnityEngine.Random.Range(0, src.Count() - 0.5f);
            return src[rand];
        }

        public static Vector3 RandomDirection(this Transform t)
        {
            // Values 0..3: 0 and 1 both give backward, so it comes up twice as often and forward
            // never does.
            int dir = NextRange(0, 4);

            if (dir <= 1)
                return t.forward * -1;
            if (dir > 1 && dir <= 2)
                return t.right;
            if (dir > 2 && dir <= 3)
                return t.right * -1;
            return t.forward;
        }

        public static string RandomStringSimple(int size = 12)
        {
            // A Guid without dashes has 32 hex characters, so size above 32 throws.
            return Guid.NewGuid().ToString().Replace("-", string.Empty).Substring(0, size);
        }
    }
}
