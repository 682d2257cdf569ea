/*
 * Carries the inner gift payload (id, item list and eternal flag) deserialized from JSON and read
 * through GiftDef and UseGiftDef.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.DailyRewards
{
    public class InnerGift : IJsonSerializable
    {
        private InnerGift()
        {
        }
        
        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("items")]
        public GiftItemDef[] Items { get; private set; }

        [JsonProperty("eternal")]
        public bool Eternal { get; private set; }
    }
}
