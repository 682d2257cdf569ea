/*
 * Describes a parameterless authorized GET on /friends/invites whose declared response type is
 * Invites.
 */
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
    [Path("/friends/invites"), Emits(typeof(Invites))]
    public class GetFriendsInvitesRequest : BaseAuthorizedRequest
    {
        public GetFriendsInvitesRequest() { }

        protected override string Method => "GET";
    }
}
