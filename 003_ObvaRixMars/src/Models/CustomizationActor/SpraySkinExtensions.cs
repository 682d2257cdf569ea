/*
 * Converts spray names to SpraySkin values through a fixed six-entry table, and asks the
 * customization manager whether a skin may be used.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Models.CustomizationActor
{
    public static class SpraySkinExtensions
    {
        private static readonly Dictionary<string, SpraySkin> NamesDictionary;
        static SpraySkinExtensions()
        {
            NamesDictionary = new Dictionary<string, SpraySkin>
            {
                {"Spray1", SpraySkin.Spray1},
                {"Spray2", SpraySkin.Spray2},
                {"Spray3", SpraySkin.Spray3},
                {"Spray4", SpraySkin.Spray4},
                {"Spray5", SpraySkin.Spray5},
                {"Spray6", SpraySkin.Spray6}
            };
        }

        /// <summary>
        /// Lookup is exact and case-sensitive, so "spray1" returns null rather than Spray1, and a
        /// null name throws from TryGetValue.
        /// </summary>
        public static SpraySkin? GetSkinTypeFromString(string stringSkinName)
        {
            SpraySkin? skinType = null;
            SpraySkin skin;
            if (NamesDictionary.TryGetValue(stringSkinName, out skin))
            {
                skinType = skin;
            }
            return skinType;
        }

        public static bool IsCanUse(this SpraySkin skin)
        {
            // Sends the enum's own name, so Spray3 is checked as "Spray3".
            return CustomizationManager.Instance.IsCanUseSkin(skin.ToString());
        }
    }
}
