/*
 * Describes an authorized DELETE on /party/invites/{id}, filling id from the given value and
 * declaring PartyInvite as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/invites/{id}"), Emits(typeof(PartyInvite))]
    public class DeletePartyInvitesRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// GetInviteRequest uses the same path, so only the DELETE method tells this request apart
        /// from it.
        /// </summary>
        const string PartyIdKey = "id";
        
        readonly string partyId;

        public DeletePartyInvitesRequest(string partyId)
        {
            this.partyId = partyId;
        }

        protected override string Method => "DELETE";
        
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {PartyIdKey, partyId}
        };
    }
}
