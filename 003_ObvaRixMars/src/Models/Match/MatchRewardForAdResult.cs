/*
 * Auth result that carries the additional xp and soft reward on top of the player data from its
 * base.
 */
using ObvaRix.Mars.Models.Meta;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Match
{
    public class MatchRewardForAdResult : BaseAuthResult
    {
        public MatchRewardForAdResult()
        {
        }

        [JsonProperty("additionalReward")]
        public MatchRewardXpSoft AdditionalReward { get; private set; }
    }
}
