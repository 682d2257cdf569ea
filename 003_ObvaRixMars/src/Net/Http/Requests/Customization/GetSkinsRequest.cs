/*
 * Describes a parameterless authorized GET on /skin whose declared response type is SkinsDef.
 */
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Accounts;

namespace ObvaRix.Mars.Net.Http.Requests.Customization
{
    [Path("/skin"), Emits(typeof(SkinsDef))]
    public class GetSkinsRequest : BaseAuthorizedRequest
    {
        public GetSkinsRequest() { }

        protected override string Method => "GET";
    }
}
