using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Engine.Utils
{
    /// <summary>
    /// Collection helpers that treat null as empty.
    /// </summary>
    public static class SafeCollections
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null || !enumerable.Any();
        }

        public static int CountSafe<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null ? 0 : enumerable.Count();
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> enumerable) where T : class
        {
            return enumerable.Where(e => e != null);
        }

        /// <summary>
        /// Default value for a missing key, a null key or a null dictionary.
        /// </summary>
        public static V GetSafe<K, V>(this Dictionary<K, V> dictionary, K key)
        {
            V value;
            return dictionary != null && key != null && dictionary.TryGetValue(key, out value) ? value : default(V);
        }
    }
}
