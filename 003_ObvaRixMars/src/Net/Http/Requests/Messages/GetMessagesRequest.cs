/*
 * Fetches from /settings/messages through GetHttpRequest rather than an authorized base, sends a
 * version string as the version query parameter, and declares MessagesWrapper as the response.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Messages
{
    [Path("/settings/messages"), Emits(typeof(MessagesWrapper))]
    public class GetMessagesRequest : GetHttpRequest
    {
        readonly string version;
        
        /// <summary>
        /// If the argument is omitted, a fixed default build string is sent.
        /// </summary>
        public GetMessagesRequest(string version = "0.10.4-104 (Android)")
        {
            this.version = version;
        }
        
        protected override Dictionary<string, string> QueryVariables => new Dictionary<string, string>
        {
            {"version", version}
        };
    }
}
