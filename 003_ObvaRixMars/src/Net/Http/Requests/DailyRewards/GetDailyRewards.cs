/*
 * Describes a parameterless authorized GET on /gifts whose declared response type is
 * DailyRewardsDef.
 */
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
    [Path("/gifts"), Emits(typeof(DailyRewardsDef))]
    public class GetDailyRewards : BaseAuthorizedRequest
    {
        public GetDailyRewards() { }

        protected override string Method => "GET";
    }
}
