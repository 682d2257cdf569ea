/*
 * Posts arena results as an authorized JSON POST whose body is the byte array handed to the
 * constructor, passed on unchanged to the payload base.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Arena
{
    [Path("/v1/arena/results")]
    public class PostArenaResultsRequest : PayloadAuthorizedRequest
    {
        public PostArenaResultsRequest(byte[] payloadBytes) : base(payloadBytes)
        {
        }

        protected override string Method
        {
            get { return "POST"; }
        }

        protected override string MimeType
        {
            get { return "application/json"; }
        }
    }
}
