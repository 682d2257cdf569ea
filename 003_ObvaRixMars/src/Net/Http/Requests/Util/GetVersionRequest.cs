/*
 * Checks a client version with a GET to /settings/check_version, emitting a string.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Util
{
    [Path("/settings/check_version")]
    [Emits(typeof(string))]
    public class GetVersionRequest : GetHttpRequest
    {
        private readonly string version;

        public GetVersionRequest(string v)
        {
            version = v;
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                var stuff = new Dictionary<string, string>();
                // The given version text is sent unchanged as the version query parameter, in a
                // fresh dictionary on each read.
                stuff.Add("version", version);
                return stuff;
            }
        }
    }
}
