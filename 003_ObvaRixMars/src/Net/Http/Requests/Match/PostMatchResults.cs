/*
 * Posts bytes the caller has already encoded to /match/results with a JSON content type. Nothing
 * here serializes them, so they must already be JSON.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/results"), Emits(typeof(string))]
    public class PostMatchResults : PayloadAuthorizedRequest
    {
        public PostMatchResults(byte[] payloadBytes) : base(payloadBytes) { }

        protected override string Method  => "POST";
        protected override string MimeType => "application/json";
    }
}
