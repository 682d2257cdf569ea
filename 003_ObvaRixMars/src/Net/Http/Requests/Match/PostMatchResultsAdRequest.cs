/*
 * Serializes a MatchRewardForAd to JSON once, at construction, and posts it to /match/results/ad
 * with a JSON content type, declaring a string as the response.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/results/ad"), Emits(typeof(string))]
    public class PostMatchResultsAdRequest : PayloadAuthorizedRequest
    {
        public PostMatchResultsAdRequest(MatchRewardForAd matchRewardForAd) : base(Json.AsJsonString(matchRewardForAd)) { }

        protected override string Method  => "POST";
        protected override string MimeType => "application/json";
    }
}
