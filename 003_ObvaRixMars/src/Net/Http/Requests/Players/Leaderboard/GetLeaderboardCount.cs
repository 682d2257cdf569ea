/*
 * Describes a parameterless authorized GET on /leaderboard/count whose declared response type is
 * int.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard
{
    [Path("/leaderboard/count"), Emits(typeof(int))]
    public class GetLeaderboardCount : BaseAuthorizedRequest
    {
        public GetLeaderboardCount() { }
        protected override string Method => "GET";
    }
}
