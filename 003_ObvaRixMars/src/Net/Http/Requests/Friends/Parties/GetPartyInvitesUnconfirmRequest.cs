/*
 * Describes an authorized GET on /party/invites/{id}/unconfirm, filling id from the given value
 * and declaring SimplePartyInvate as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/invites/{id}/unconfirm"), Emits(typeof(SimplePartyInvate))]
    public class GetPartyInvitesUnconfirmRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must match the {id} placeholder in the Path attribute.
        /// </summary>
        const string PartyIdKey = "id";
        
        readonly string partyId;

        public GetPartyInvitesUnconfirmRequest(string partyId)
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
