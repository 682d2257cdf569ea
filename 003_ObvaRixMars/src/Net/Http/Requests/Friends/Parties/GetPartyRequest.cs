/*
 * Describes an authorized GET on /party/{id}, filling id from the given party id and declaring
 * PartyObject as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/{id}"), Emits(typeof(PartyObject))]
    public class GetPartyRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must match the {id} placeholder in the Path attribute.
        /// </summary>
        const string PartyIdKey = "id";
        
        readonly string partyId;

        public GetPartyRequest(string partyId)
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
