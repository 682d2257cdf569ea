/*
 * Matchmaking settings for one match mode, filled from JSON under the keys named in the
 * attributes.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Match
{
    public class MatchSettingsDef : IJsonSerializable
    {
        /// <summary>
        /// The constructor and every setter are private, so nothing here creates or changes
        /// instances and other code can only read the values.
        /// </summary>
        private MatchSettingsDef()
        {
        }

        [JsonProperty("maxPlayers")]
        public int MaxPlayers { get; private set; }

        [JsonProperty("minPlayers")]
        public int MinPlayers { get; private set; }

        [JsonProperty("startTime")]
        public int StartTime { get; private set; }

        [JsonProperty("searchTime")]
        public int SearchTime { get; private set; }

        [JsonProperty("waitTime")]
        public int WaitTime { get; private set; }

        [JsonProperty("dummies")]
        public int Dummies { get; private set; }

        [JsonProperty("mode")]
        public string Mode { get; private set; }

        [JsonProperty("onlineCount")]
        public int OnlineCount { get; private set; }

        [JsonProperty("minOnlineCount")]
        public int MinOnlineCount { get; private set; }

        [JsonProperty("coefficient")]
        public float Coefficient { get; private set; }
    }
}
