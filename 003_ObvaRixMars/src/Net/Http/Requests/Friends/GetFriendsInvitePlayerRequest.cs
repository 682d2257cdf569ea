/*
 * Describes an authorized GET on /friends/invites/offer/{code}, filling the code segment from the
 * given player code and declaring InviteResult as the response.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
    [Path("/friends/invites/offer/{code}"), Emits(typeof(InviteResult))]
    public class GetFriendsInvitePlayerRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Uses "code" rather than "id", unlike the other friend requests with path values, because
        /// the placeholder here is {code}.
        /// </summary>
        const string CodeKey = "code";
        
        readonly string playerCode;

        public GetFriendsInvitePlayerRequest(string playerCode)
        {
            this.playerCode = playerCode;
        }

        protected override string Method => "GET";
        
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {CodeKey, playerCode}
        };
    }
}
