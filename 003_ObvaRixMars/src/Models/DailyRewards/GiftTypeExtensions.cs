/*
 * Maps gift item names to GiftType flags through a fixed, case-sensitive table that the static
 * constructor fills.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.DailyRewards
{
    public static class GiftTypeExtensions
    {
        private static readonly Dictionary<string, GiftType> NamesDictionary;

        static GiftTypeExtensions()
        {
            NamesDictionary = new Dictionary<string, GiftType>
            {
                {"soft", GiftType.Soft},
                {"hard", GiftType.Hard},
                {"aidKit", GiftType.MedKit},
                {"chest", GiftType.Chest},
                {"wheel", GiftType.Wheel}
            };
        }
        public static GiftType GetTypeFromString(string name)
        {
            GiftType type;
            // On a miss the error is logged and the out value is left at default(GiftType), the
            // zero value, so callers that OR results see no change. A null name throws instead.
            if (!NamesDictionary.TryGetValue(name, out type))
            {
                WxLogger.Err($"Cant Found GiftType '{name}'");
            }
            return type;
        }
    }
}
