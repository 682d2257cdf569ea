/*
 * Builds an authorized GET for an arena match that emits a string, turning three optional numeric
 * filters into query parameters. Any filter left at its default of zero is dropped from the query,
 * so new GetArenaMatchRequest() sends none.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Arena
{
    [Path("/v1/arena/match")]
    [Emits(typeof(string))]
    public class GetArenaMatchRequest : BaseAuthorizedRequest
    {
        private readonly long matchMillis;
        private readonly long startMillis;
        private readonly int maxPlayers;

        public GetArenaMatchRequest(long matchMillis = 0, long startMillis = 0, int maxPlayers = 0)
        {
            this.matchMillis = matchMillis;
            this.startMillis = startMillis;
            this.maxPlayers = maxPlayers;
        }

        protected override string Method
        {
            get { return "GET"; }
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                var variables = new Dictionary<string, string>();
                // Exactly zero means not set, so negative values are still sent. For example
                // matchMillis 1500 and maxPlayers 4 give match_time_msec=1500 and
                // players_max_count=4, with no start_time_msec.
                if (matchMillis != 0)
                {
                    variables.Add("match_time_msec", matchMillis.ToString());
                }
                if (startMillis != 0)
                {
                    variables.Add("start_time_msec", startMillis.ToString());
                }
                if (maxPlayers != 0)
                {
                    variables.Add("players_max_count", maxPlayers.ToString());
                }
                return variables;
            }
        }
    }
}
