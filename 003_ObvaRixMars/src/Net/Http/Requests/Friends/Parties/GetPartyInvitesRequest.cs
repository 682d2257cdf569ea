/*
 * Describes a parameterless authorized GET on /party/invites whose declared response type is
 * PartyInvates.
 */
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/invites"), Emits(typeof(PartyInvates))]
    public class GetPartyInvitesRequest : BaseAuthorizedRequest
    {
        public GetPartyInvitesRequest() { }

        protected override string Method => "GET";
    }
}
