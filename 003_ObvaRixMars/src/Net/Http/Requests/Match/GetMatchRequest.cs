/*
 * Describes an authorized GET on /match/{id}, filling id from the value given to the constructor
 * and declaring a string as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/{id}"), Emits(typeof(string))]
    public class GetMatchRequest : BaseAuthorizedRequest
    {
        readonly string arenaId;

        public GetMatchRequest(string arenaId)
        {
            this.arenaId = arenaId;
        }

        protected override string Method => "GET";

        /// <summary>
        /// The literal "id" key must match the placeholder in the Path attribute.
        /// </summary>
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {"id", arenaId}
        };
    }
}
