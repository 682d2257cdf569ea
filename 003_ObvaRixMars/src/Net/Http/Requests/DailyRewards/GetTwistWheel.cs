/*
 * Describes a parameterless authorized GET on /gifts/wheel/twist, declaring TwistWheelDef as its
 * response type.
 */
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
    [Path("/gifts/wheel/twist"), Emits(typeof(TwistWheelDef))]
    public class GetTwistWheel : BaseAuthorizedRequest
    {
        public GetTwistWheel() { }

        protected override string Method => "GET";
    }
}
