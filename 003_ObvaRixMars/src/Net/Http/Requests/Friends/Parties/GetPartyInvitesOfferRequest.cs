/*
 * Describes an authorized GET on /party/invites/offer/{id}, filling id from the given value and
 * declaring SimplePartyInvate as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/invites/offer/{id}"), Emits(typeof(SimplePartyInvate))]
    public class GetPartyInvitesOfferRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Uses "id", unlike the friend offer request, whose placeholder is {code}.
        /// </summary>
        const string PartyIdKey = "id";
        
        readonly string partyId;

        public GetPartyInvitesOfferRequest(string partyId)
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
