/*
 * Describes one power level read from JSON: its id, minimum power points and XP thresholds, a
 * health value, and soft, hard and medkit reward amounts, all ints set only by deserialization.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class PowerLevel : IJsonSerializable
    {
        private PowerLevel() { }

        [JsonProperty("level_id")]
        public int LevelId { get; private set; }

        [JsonProperty("min_power_points")]
        public int MinPowerPoints { get; private set; }

        [JsonProperty("min_xp")]
        public int MinXp { get; private set; }

        [JsonProperty("health")]
        public int Health { get; private set; }

        [JsonProperty("reward_soft")]
        public int RewardSoft { get; private set; }

        [JsonProperty("reward_hard")]
        public int RewardHard { get; private set; }

        [JsonProperty("reward_medkit")]
        public int RewardMedkit { get; private set; }
    }
}
