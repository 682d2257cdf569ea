/*
 * Builds the query for an authorized GET on /match/find from matchmaking settings given at
 * construction, and declares a string as the response. Any numeric setting equal to zero is left
 * out of the query. The mode is always sent by its GetName() string, and partyId is added only
 * when IsNullOrEmpty is false.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Engine.Utils;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/find"), Emits(typeof(string))]
    public class GetFindMatchRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Sent under the query name startTime, not dropTime.
        /// </summary>
        readonly int dropTime;
        readonly int queueTime;
        /// <summary>
        /// Sent under the query name searchTime, not matchTime.
        /// </summary>
        readonly int matchTime;
        readonly int dummies;
        readonly int maxPlayers;
        readonly int minPlayers;
        readonly MatchMode mode;
        readonly string partyId;

        public GetFindMatchRequest(int dropTime, int queueTime, int matchTime, int dummies, int maxPlayers,
            int minPlayers, MatchMode mode, string partyId)
        {
            this.dropTime   = dropTime;
            this.queueTime  = queueTime;
            this.matchTime  = matchTime;
            this.dummies    = dummies;
            this.maxPlayers = maxPlayers;
            this.minPlayers = minPlayers; 
            this.mode       = mode;
            this.partyId    = partyId;
        }

        protected override string Method => "GET";
        
        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                // A new dictionary is built on each read.
                var query = new Dictionary<string, string>();

                // Zero means unset. For example, dropTime 30 with every other count 0 gives only
                // startTime=30 and mode. An explicit zero can never be sent, while a negative
                // value still is.
                if (dropTime != 0)
                {
                    query.Add("startTime", dropTime.ToString());
                }

                if (queueTime != 0)
                {
                    query.Add("queueTime", queueTime.ToString());
                }

                if (matchTime != 0)
                {
                    query.Add("searchTime", matchTime.ToString());
                }

                if (dummies != 0)
                {
                    query.Add("dummies", dummies.ToString());
                }

                if (maxPlayers != 0)
                {
                    query.Add("maxPlayers", maxPlayers.ToString());
                }

                if (minPlayers != 0)
                {
                    query.Add("minPlayers", minPlayers.ToString());
                }

                // Added without a check, so every find request names a mode.
                query.Add("mode", mode.GetName());

                if (!partyId.IsNullOrEmpty())
                {
                    query.Add("partyId", partyId);
                }

                return query;
            }
        }
    }
}
