/*
 * Describes an authorized GET on /party/invites/{id}, filling id from the given value and
 * declaring SimplePartyInvate as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/invites/{id}"), Emits(typeof(SimplePartyInvate))]
    public class GetInviteRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// DeletePartyInvitesRequest uses the same path, so only the GET method tells this request
        /// apart from it.
        /// </summary>
        const string PartyIdKey = "id";
        
        readonly string partyId;

        public GetInviteRequest(string partyId)
        {
            this.partyId = partyId;
        }

        protected override string Method => "GET";
        
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {PartyIdKey, partyId}
        };
    }
}
