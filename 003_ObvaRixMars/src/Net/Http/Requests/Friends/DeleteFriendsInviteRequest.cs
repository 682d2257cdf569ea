/*
 * Describes an authorized DELETE of one friend invite, with the invite id substituted into
 * /friends/invites/{id} and InviteStatus declared as the response.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
    [Path("/friends/invites/{id}"), Emits(typeof(InviteStatus))]
    public class DeleteFriendsInviteRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must stay equal to the {id} placeholder in the Path attribute, or the segment is not
        /// filled.
        /// </summary>
        const string InvateIdKey = "id";
        
        readonly string invateId;

        public DeleteFriendsInviteRequest(string invateId)
        {
            this.invateId = invateId;
        }

        protected override string Method => "DELETE";
        
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {InvateIdKey, invateId}
        };
    }
}
