/*
 * Describes a parameterless authorized GET on /friends, declaring GetFriends as the response type.
 */
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
    [Path("/friends"), Emits(typeof(GetFriends))]
    public class GetFriendsRequest : BaseAuthorizedRequest
    {
        public GetFriendsRequest() { }

        protected override string Method => "GET";
    }
}
