/*
 * Describes an authorized DELETE of one friend, with the given user id placed into the {id}
 * segment of /friends/{id} and DeletedFriend declared as the response.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
    [Path("/friends/{id}"), Emits(typeof(DeletedFriend))]
    public class DeleteFriendRequest : BaseAuthorizedRequest
    {
        const string UserIdKey = "id";
        
        readonly string userId;

        public DeleteFriendRequest(string userId)
        {
            this.userId = userId;
        }

        protected override string Method => "DELETE";
        
        /// <summary>
        /// A new dictionary is built on each read, and its "id" key must match the path
        /// placeholder.
        /// </summary>
        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {UserIdKey, userId}
        };
    }
}
