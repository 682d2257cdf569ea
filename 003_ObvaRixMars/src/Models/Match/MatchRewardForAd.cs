/*
 * Pairs the extra match reward offered for an ad with the match it belongs to, built from a
 * HiveResults and written to JSON.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Packets.Meta;

namespace ObvaRix.Mars.Models.Match
{
    public class MatchRewardForAd : IJsonSerializable
    {
        private MatchRewardForAd()
        {
        }

        [JsonProperty("reward")]
        public MatchRewardXpSoft Reward { get; private set; }

        [JsonProperty("matchId")]
        public string MatchId { get; private set; }

        /// <summary>
        /// Copies Soft as is, Exp as Xp, and HiveId as the match id.
        /// </summary>
        public static MatchRewardForAd FromHiveResult(HiveResults results)
        {
            return new MatchRewardForAd
            {
                Reward = new MatchRewardXpSoft
                {
                    Soft = results.Soft,
                    Xp = results.Exp
                },
                MatchId = results.HiveId
            };
        }
    }
}
