/*
 * Describes an authorized DELETE on match/leave that sends the match id as the matchId query
 * parameter rather than in the path, and declares void as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("match/leave"), Emits(typeof(void))]
    public class DeleteMatchLeaveRequest : BaseAuthorizedRequest
    {
        readonly string matchId;

        public DeleteMatchLeaveRequest(string matchId)
        {
            this.matchId = matchId;
        }

        protected override string Method => "DELETE";
        
        /// <summary>
        /// A new dictionary is built on each read, so callers that change it do not affect later
        /// reads.
        /// </summary>
        protected override Dictionary<string, string> QueryVariables => new Dictionary<string, string>
        {
            {"matchId", matchId}
        };
    }
}
