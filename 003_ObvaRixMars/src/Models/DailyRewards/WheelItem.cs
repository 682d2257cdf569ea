/*
 * Defines one slot of the fortune wheel: its position, name and count come from JSON, and its type
 * is derived from the name. Its level is set later by DailyRewardsDef.WheelItems. GetBoxType turns
 * the three fortune types into the matching box types.
 */
using System;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.DailyRewards
{
        public class WheelItem : IJsonSerializable
        {
            private const string Soft = "soft";
            private const string Hard = "hard";
            private const string Fortune1 = "fortune1";
            private const string Fortune2 = "fortune2";
            private const string Fortune3 = "fortune3";

            /// <summary>
            /// Numeric values are fixed, and None (0) is what an unmapped name produces.
            /// </summary>
            public enum WheelItemType
            {
                None = 0,
                Soft = 1,
                Hard = 2,
                Fortune1 = 3,
                Fortune2 = 4,
                Fortune3 = 5
            }

            public WheelItem() { }

            [JsonProperty("position")]
            public int Position { get; private set; }

            [JsonProperty("name")]
            public string Name { get; private set; }

            [JsonProperty("count")]
            public int Count { get; private set; }

            /// <summary>
            /// Recomputed from Name on every read and ignored by the serializer. Only the five
            /// exact lowercase names map, so a null, empty or differently cased name yields None.
            /// </summary>
            [JsonIgnore]
            public WheelItemType Type
            {
                get
                {
                    var type = WheelItemType.None;
                    if (!string.IsNullOrEmpty(Name))
                    {
                        switch (Name)
                        {
                            case Soft:
                                {
                                    type = WheelItemType.Soft;
                                    break;
                                }
                            case Hard:
                                {
                                    type = WheelItemType.Hard;
                                    break;
                                }
                            case Fortune1:
                                {
                                    type = WheelItemType.Fortune1;
                                    break;
                                }
                            case Fortune2:
                                {
                                    type = WheelItemType.Fortune2;
                                    break;
                                }
                            case Fortune3:
                                {
                                    type = WheelItemType.Fortune3;
                                    break;
                                }
                        }
                    }
                    return type;
                }
            }
            
            /// <summary>
            /// Not serialized. It stays 0 until DailyRewardsDef.WheelItems ranks the Soft and Hard
            /// items by count from 1 upward. Fortune items keep 0, and once any level is nonzero
            /// that ranking does not run again.
            /// </summary>
            [JsonIgnore]
            public int Level { get; set; }

            /// <summary>
            /// Only Fortune1 to Fortune3 map to boxes: a slot named "fortune2" gives
            /// BoxType.Fortune2, while currency and None slots give BoxType.None.
            /// </summary>
            public BoxType GetBoxType()
            {
                var result = BoxType.None;
                switch (Type)
                {
                    case WheelItemType.Fortune1:
                        {
                            result = BoxType.Fortune1;
                            break;
                        }
                    case WheelItemType.Fortune2:
                        {
                            result = BoxType.Fortune2;
                            break;
                        }
                    case WheelItemType.Fortune3:
                        {
                            result = BoxType.Fortune3;
                            break;
                        }
                }
                return result;
            }
        }
}
