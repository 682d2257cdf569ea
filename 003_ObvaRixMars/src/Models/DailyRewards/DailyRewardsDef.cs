/*
 * Holds the deserialized daily-rewards payload: gift definitions, the open date, the remaining
 * time and a private wheel array. That array is exposed through WheelItems, which numbers its Soft
 * and Hard entries by amount the first time it is read.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.DailyRewards
{
    public class DailyRewardsDef : IJsonSerializable
    {
        private DailyRewardsDef()
        {
        }

        [JsonProperty("gifts")]
        public GiftDef[] GiftDefs { get; private set; }

        [JsonProperty("openDate")]
        public DateTime OpenDate { get; private set; }

        [JsonProperty("leftTime")]
        public long LeftTime { get; private set; }

        [JsonProperty("wheel")]
        private WheelItem[] Wheel { get; set; }

        /// <summary>
        /// Levels are given per type in ascending Count, starting at 1, so Soft items with counts
        /// 500, 100 and 250 get levels 3, 1 and 2. The All check lets the numbering run only while
        /// every level is still 0, and equal counts keep their array order.
        /// </summary>
        public WheelItem[] WheelItems
        {
            get
            {
                if (Wheel != null)
                {
                    if (Wheel.All(x => x.Level == 0))
                    {
                        var grw = Wheel.GroupBy(x => x.Type);
                        foreach (var group in grw.Where(x => x.Key == WheelItem.WheelItemType.Hard || x.Key == WheelItem.WheelItemType.Soft))
                        {
                            var level = 1;
                            foreach (var wheelItem in group.OrderBy(x => x.Count))
                            {
                                wheelItem.Level = level;
                                level++;
                            }
                        }
                    }
                }
                return Wheel;
            }
        }
    }
}
