/*
 * Sends a GET to /settings/test carrying an integer code as its only query parameter, with void as
 * the emitted type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Util
{
    [Path("/settings/test")]
    [Emits(typeof(void))]
    public class GetErrorRequest : GetHttpRequest
    {
        private readonly int errorCode;

        public GetErrorRequest(int code)
        {
            errorCode = code;
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                var stuff = new Dictionary<string, string>();
                // The code is written in decimal, so code 500 becomes code=500.
                stuff.Add("code", errorCode.ToString());
                return stuff;
            }
        }
    }
}
