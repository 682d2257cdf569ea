/*
 * Soft, hard and chest amounts from a wheel spin or a used gift. Missing numeric fields
 * deserialize to 0, unlike the nullable WheelRewardLocal.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.DailyRewards
{
        public class WheelReward : IJsonSerializable
        {
            public WheelReward() { }

            [JsonProperty("chest")]
            public string Chest { get; set; }

            [JsonProperty("hard")]
            public int Hard { get; set; }

            [JsonProperty("soft")]
            public int Soft { get; set; }
        }
}
