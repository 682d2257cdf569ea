/*
 * Describes a wheel spin as JSON: a reward with chest, hard and soft amounts, and the landed item
 * with its position, name, optional count and probability array. WheelItemLocal maps its name to a
 * WheelItem.WheelItemType using the same names WheelItem accepts. GetWonText turns that type into
 * a localized, upper-cased line.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;
using Strings = ObvaRix.Mars.Settings.Strings;

namespace ObvaRix.Mars.Models.DailyRewards
{
    public class TwistWheelDef : IJsonSerializable
    {
        private const string Soft = "soft";
        private const string Hard = "hard";
        private const string Fortune1 = "fortune1";
        private const string Fortune2 = "fortune2";
        private const string Fortune3 = "fortune3";

        public TwistWheelDef() { }

        /// <summary>
        /// Reward and Item have private setters and are filled only by the deserializer through
        /// their JsonProperty attributes.
        /// </summary>
        [JsonProperty("reward")]
        public WheelRewardLocal Reward { get; private set; }

        [JsonProperty("item")]
        public WheelItemLocal Item { get; private set; }

        /// <summary>
        /// Unlike WheelReward, these amounts are nullable, so a missing hard or soft field stays
        /// null instead of becoming 0.
        /// </summary>
        public class WheelRewardLocal : IJsonSerializable
        {
            public WheelRewardLocal() { }

            [JsonProperty("chest")]
            public string Chest { get; set; }

            [JsonProperty("hard")]
            public int? Hard { get; set; }

            [JsonProperty("soft")]
            public int? Soft { get; set; }
        }

        /// <summary>
        /// Mirrors WheelItem, but with a nullable count and a probability array, and without a
        /// level or box mapping.
        /// </summary>
        public class WheelItemLocal
        {
            public WheelItemLocal() { }

            [JsonProperty("position")]
            public int Position { get; private set; }

            [JsonProperty("name")]
            public string Name { get; private set; }

            [JsonProperty("count")]
            public int? Count { get; private set; }

            [JsonProperty("probability")]
            public double[] Probability { get; private set; }

            /// <summary>
            /// Returns the formatted count with the localized GOLD or BUCKS for currency types, and
            /// a fixed localized box title for the three fortune types. None gives an empty string.
            /// A missing count shows as 0, so a hard item with no count gives the formatted 0 plus
            /// GOLD.
            /// </summary>
            public string GetWonText()
            {
                var str = string.Empty;
                switch (Type)
                {
                    case WheelItem.WheelItemType.Hard:
                        {
                            str = string.Format("{0} {1}", (Count ?? 0).GetFormatedNumber(), "Gold".GetString().ToUpper());
                            break;
                        }
                    case WheelItem.WheelItemType.Soft:
                        {
                            str = string.Format("{0} {1}", (Count ?? 0).GetFormatedNumber(), "Bucks".GetString().ToUpper());
                            break;
                        }
                    case WheelItem.WheelItemType.Fortune1:
                        {
                            str = "Small lucky box".GetString().ToUpper();
                            break;
                        }
                    case WheelItem.WheelItemType.Fortune2:
                        {
                            str = "Medium lucky box".GetString().ToUpper();
                            break;
                        }
                    case WheelItem.WheelItemType.Fortune3:
                        {
                            str = "Large lucky box".GetString().ToUpper();
                            break;
                        }
                }
                return str;
            }


            /// <summary>
            /// Computed from Name on each read and not serialized. Only exact, case-sensitive
            /// matches count, so "Soft" or an unknown name gives None.
            /// </summary>
            [JsonIgnore]
            public WheelItem.WheelItemType Type
            {
                get
                {
                    var type = WheelItem.WheelItemType.None;
                    if (!string.IsNullOrEmpty(Name))
                    {
                        switch (Name)
                        {
                            case Soft:
                                {
                                    type = WheelItem.WheelItemType.Soft;
                                    break;
                                }
                            case Hard:
                                {
                                    type = WheelItem.WheelItemType.Hard;
                                    break;
                                }
                            case Fortune1:
                                {
                                    type = WheelItem.WheelItemType.Fortune1;
                                    break;
                                }
                            case Fortune2:
                                {
                                    type = WheelItem.WheelItemType.Fortune2;
                                    break;
                                }
                            case Fortune3:
                                {
                                    type = WheelItem.WheelItemType.Fortune3;
                                    break;
                                }
                        }
                    }
                    return type;
                }
            }
        }
    }
}
