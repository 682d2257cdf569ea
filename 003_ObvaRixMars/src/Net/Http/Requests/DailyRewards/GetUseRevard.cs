/*
 * Describes a parameterless authorized GET on /gifts/use, declaring UseGiftDef as its response
 * type.
 */
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
    [Path("/gifts/use"), Emits(typeof(UseGiftDef))]
    public class GetUseRevard : BaseAuthorizedRequest
    {
        public GetUseRevard() { }
        
        protected override string Method => "GET";
    }
}
