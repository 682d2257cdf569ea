/*
 * Wraps a deserialized gift: its id, items and eternal flag come from the nested InnerGift, while
 * the taken and can-take flags sit on the outer object.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace ObvaRix.Mars.Models.DailyRewards
{
    public class GiftDef : IJsonSerializable
    {
        private GiftDef()
        {
        }

        [JsonProperty("gift")]
        private InnerGift Gift { get; set; }

        [JsonIgnore]
        public int Id => Gift.Id;

        [JsonIgnore]
        public GiftItemDef[] Items => Gift.Items;

        [JsonIgnore]
        public bool Eternal => Gift.Eternal;

        [JsonProperty("isTaken")]
        public bool IsTaken { get; private set; }

        [JsonProperty("canTake")]
        public bool CanTake { get; set; }

        /// <summary>
        /// True only for a gift with exactly one item named "wheel"; null or multi-item gifts give
        /// false.
        /// </summary>
        [JsonIgnore]
        public bool IsWheel => Items != null && Items.Length == 1 && Items.Any(GiftItemDefExtensions.IsWheel);
    }
}
