/*
 * Describes a parameterless authorized GET on /box/spawn whose declared response type is
 * BoxSpawnDef.
 */
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
    [Path("/box/spawn"), Emits(typeof(BoxSpawnDef))]
    public class GetBoxSpawnRequest : BaseAuthorizedRequest
    {
        public GetBoxSpawnRequest() { }

        protected override string Method => "GET";
    }
}
