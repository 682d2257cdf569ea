/*
 * Xp and soft currency amounts of a match reward, read and written under the JSON keys xp and
 * soft.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Match
{
    public class MatchRewardXpSoft : IJsonSerializable
    {
        public MatchRewardXpSoft()
        {
        }

        [JsonProperty("xp")]
        public int Xp { get; set; }

        [JsonProperty("soft")]
        public int Soft { get; set; }
    }
}
