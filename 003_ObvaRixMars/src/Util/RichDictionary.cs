using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ObvaRix.Mars.Util
{
    public static class RichDictionary
    {
        public static bool ContainsKeySafe<T, V>(this Dictionary<T, V> dictionary, T key) 
        {
            return dictionary != null && dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Returns a new dictionary when given null, so callers must keep the return value.
        /// </summary>
        public static Dictionary<T, V> PutSafe<T, V>(this Dictionary<T, V> dictionary, T key, V value) 
        {
            if (dictionary != null) 
            {
                dictionary[key] = value;

                return dictionary;
            }

            return new Dictionary<T, V> { {key, value} };
        }

        public static V GetSafe<T, V>(this Dictionary<T, V> dictionary, T key) 
        {
            // A null key returns default instead of throwing from ContainsKey.
            return key == null 
                ? default(V) 
                : dictionary != null && dictionary.ContainsKeySafe(key) 
                    ? dictionary[key] 
                    : default(V);
        }

        #region Photon.Hashtable specific methods

        /**
         * Deep compares whether a <see cref="Hashtable"/>s entries are all equal
         * 
         * <remarks>
         * Do not try to use nested <see cref="Hashtable"/> as values, also no <see cref="Hashtable"/> works
         * </remarks>
         */
        public static bool EqualsUnsafe(this Hashtable first, Hashtable second)
        {
            // Equal counts plus every key of first found with equal values in second means both
            // hold the same keys.
            if (first.Count != second.Count)
                return false;

            return first.All(pair =>
            {
                if (null == pair.Value)
                {
                    return second.ContainsKey(pair.Key) && null == second[pair.Key];
                }

                // Uses Equals on values, so arrays or nested tables compare by reference.
                return second.ContainsKey(pair.Key) && second[pair.Key].Equals(pair.Value);
            });
        }

        /**
         * Creates a <see cref="Hashtable"/> with the exact same content as the one
         * on which is called
         * 
         * <remarks>
         * Do not try to use nested <see cref="Hashtable"/> as values, also no <see cref="Hashtable"/> works
         * </remarks>
         */
        public static Hashtable CloneUnsafe(this Hashtable that)
        {
            var newHashtable = new Hashtable();

            // Shallow copy: reference values are shared with the source table.
            foreach (DictionaryEntry entry in that)
            {
                newHashtable[entry.Key] = entry.Value;
            }

            return newHashtable;
        }

        #endregion
    }
}
