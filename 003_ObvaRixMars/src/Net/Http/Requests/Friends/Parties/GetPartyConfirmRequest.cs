/*
 * Describes an authorized GET on /party/invites/{id}/confirm, filling id from the given value and
 * declaring PartyStatus as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/invites/{id}/confirm"), Emits(typeof(PartyStatus))]
    public class GetPartyConfirmRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must match the {id} placeholder in the Path attribute.
        /// </summary>
        const string PartyIdKey = "id";
        
        readonly string partyId;

        public GetPartyConfirmRequest(string partyId)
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
