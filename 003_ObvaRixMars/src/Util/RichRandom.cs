/*
 * Random helpers: ranges, colors and item picks come from Unity's global generator; only NextFloat
 * uses the shared System.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class RichRandom
    {
        private static readonly System.Random SysRandom = new System.Random();

        public static int NextRange(int minValue, int maxValue)
        {
            return UnityEngine.Random.Range(minValue, maxValue);
        }

        public static float NextFloat()
        {
            // NextDouble in [0, 1) is scaled across the whole float range; that span exceeds
            // float.MaxValue, so the arithmetic is done in double before casting.
            double value = (SysRandom.NextDouble() * ((double)float.MaxValue - float.MinValue)) + float.MinValue;
            return (float)value;
        }

        public static Color NextColor()
        {
            return UnityEngine.Random.ColorHSV();
        }

        public static T GetRandomItem<T>(this IEnumerable<T> source)
        {
            // Arrays are used as they are; other sources are copied once.
            var src = source as T[] ?? source.ToArray();
            // The int Range excludes its upper bound, so the index stays below Count. An empty
            // source throws.
            int rand = UnityEngine.Random.Range(0, src.Count());
            return src[rand];
        }

        public static Vector3 RandomDirection(this Transform t)
        {
            // Values 0..3: each maps to one of backward, forward, right and left.
            int dir = NextRange(0, 4);

            // Value 1 passes none of the tests and falls through to forward.
            if (dir < 1)
                return t.forward * -1;
            if (dir > 1 && dir <= 2)
                return t.right;
            if (dir > 2 && dir <= 3)
                return t.right * -1;
            return t.forward;
        }

        public static string RandomStringSimple(int size = 12)
        {
            // A GUID without hyphens has 32 hex characters, so a size above 32 makes Substring
            // throw.
            return Guid.NewGuid().ToString().Replace("-", string.Empty).Substring(0, size);
        }
    }
}
