/*
 * Describes an authorized GET on /friends/invites/{id}/unconfirm, filling id from the invite id
 * given at construction and declaring Invite as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
    [Path("/friends/invites/{id}/unconfirm"), Emits(typeof(Invite))]
    public class GetFriendsUnconfirmRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must match the {id} placeholder in the Path attribute.
        /// </summary>
        const string InvateIdKey = "id";
        
        readonly string invateId;

        public GetFriendsUnconfirmRequest(string invateId)
        {
            this.invateId = invateId;
        }

        protected override string Method => "GET";
        
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {InvateIdKey, invateId}
        };
    }
}
