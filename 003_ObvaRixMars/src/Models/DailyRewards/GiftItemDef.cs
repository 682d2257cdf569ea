/*
 * Defines a reward item with a name, count and type, plus extensions that turn item lists into
 * display text, quest text, a combined GiftType and analytics text. Each text builder walks the
 * items in order and appends one newline-ended line per recognized name, skipping any other name.
 * It then trims trailing newlines from the result.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using Strings = ObvaRix.Mars.Settings.Strings;
using System.Text;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.DailyRewards
{
    public class GiftItemDef : IJsonSerializable
    {
        private GiftItemDef()
        {
        }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("count")]
        public int Count { get; private set; }

        [JsonProperty("type")]
        public string Type { get; private set; }
    }

    /// <summary>
    /// The key constants match the names GiftTypeExtensions maps, so any name rendered here also
    /// resolves to a GiftType.
    /// </summary>
    public static class GiftItemDefExtensions
    {
        private const string SoftKey = "soft";
        private const string HardKey = "hard";
        private const string AidKitKey = "aidKit";
        private const string BoxKey = "chest";
        private const string EndLine = "\n";
        private const string Wheel = "wheel";

        /// <summary>
        /// Builds localized, upper-cased lines: the formatted count, a space and the upper-cased
        /// localized "Bucks", "Gold" or "Medkits". Chest lines show only the localized box type
        /// derived from Type, without the count.
        /// </summary>
        public static string GetTextRevard(this IEnumerable<GiftItemDef> items)
        {
            var str = new StringBuilder();
            foreach (var item in items)
            {
                switch (item.Name)
                {
                    case SoftKey:
                        {
                            str.Append(Strings.GetFormatedNumber(item.Count));
                            str.Append(" ");
                            str.Append("Bucks".GetString().ToUpper());
                            str.Append(EndLine);
                            break;
                        }
                    case HardKey:
                        {
                            str.Append(Strings.GetFormatedNumber(item.Count));
                            str.Append(" ");
                            str.Append("Gold".GetString().ToUpper());
                            str.Append(EndLine);
                            break;
                        }
                    case AidKitKey:
                        {
                            str.Append(Strings.GetFormatedNumber(item.Count));
                            str.Append(" ");
                            str.Append("Medkits".GetString().ToUpper());
                            str.Append(EndLine);
                            break;
                        }
                    case BoxKey:
                        {
                            var type = item.Type.GetBoxTypeFromString().GetLocalizedString();
                            str.Append(type);
                            str.Append(EndLine);
                            break;
                        }
                    // The wheel line appends no newline of its own, and the localized text itself
                    // may span two lines.
                    case Wheel:
                        {
                            str.Append("Fortune's\nwheel".GetString().ToUpper());
                            break;
                        }
                }
            }
            // TrimEnd strips every trailing newline, so the result never ends in one, and an empty
            // or wholly unrecognized list yields an empty string.
            return str.ToString().TrimEnd(EndLine.ToCharArray());
        }

        /// <summary>
        /// Quest variant: soft, hard and aidKit all render the same way, as "x" followed by the
        /// formatted count, with no currency label. Chests show their box type, and wheel items are
        /// left out.
        /// </summary>
        public static string GetTextQuestRevard(this IEnumerable<GiftItemDef> items)
        {
            var str = new StringBuilder();
            foreach (var item in items)
            {
                switch (item.Name)
                {
                    case SoftKey:
                        {
                            str.Append("x");
                            str.Append(Strings.GetFormatedNumber(item.Count));
                            str.Append(EndLine);
                            break;
                        }
                    case HardKey:
                        {
                            str.Append("x");
                            str.Append(Strings.GetFormatedNumber(item.Count));
                            str.Append(EndLine);
                            break;
                        }
                    case AidKitKey:
                        {
                            str.Append("x");
                            str.Append(Strings.GetFormatedNumber(item.Count));
                            str.Append(EndLine);
                            break;
                        }
                    case BoxKey:
                        {
                            var type = item.Type.GetBoxTypeFromString().GetLocalizedString();
                            str.Append(type);
                            str.Append(EndLine);
                            break;
                        }
                }
            }
            return str.ToString().TrimEnd(EndLine.ToCharArray());
        }


        /// <summary>
        /// OR-combines the flag for each item name, so soft plus chest yields Soft | Chest and an
        /// empty list yields None. Unknown names are logged and add the zero value.
        /// </summary>
        public static GiftType GetGiftType(this IEnumerable<GiftItemDef> items)
        {
            var res = GiftType.None;
            foreach (var item in items)
            {
                res |= GiftTypeExtensions.GetTypeFromString(item.Name);
            }
            return res;
        }

        /// <summary>
        /// A null-tolerant, case-sensitive match on "wheel"; GiftDef.IsWheel passes it as a method
        /// group.
        /// </summary>
        public static bool IsWheel(this GiftItemDef gift)
        {
            return gift != null && string.Equals(gift.Name, Wheel);
        }

        /// <summary>
        /// Unlocalized form for analytics, giving the raw name and count on each line. For example,
        /// soft 100 and chest 1 give "soft x100\nchest x1", and every item is included, known or
        /// not.
        /// </summary>
        public static string GetAnalyticsText(this IEnumerable<GiftItemDef> items)
        {
            var str = new StringBuilder();
            foreach (var item in items)
            {
                str.Append(item.Name);
                str.Append(" x");
                str.Append(item.Count);
                str.Append(EndLine);
            }
            return str.ToString().TrimEnd(EndLine.ToCharArray());
        }
    }
}
