/*
 * Describes an authorized GET on /match/start/{id}, filling id from the given match id and
 * declaring a string as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/start/{id}"), Emits(typeof(string))]
    public class GetStartMatchRequest : BaseAuthorizedRequest
    {
        readonly string matchId;

        public GetStartMatchRequest(string matchId)
        {
            this.matchId = matchId;
        }

        protected override string Method => "GET";

        /// <summary>
        /// The literal "id" key must match the placeholder in the Path attribute.
        /// </summary>
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {"id", matchId}
        };
    }
}
