/*
 * Describes an authorized GET on /player for the account passed to the base constructor, declaring
 * BaseAuthResult as the response type.
 */
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
    [Path("/player"), Emits(typeof(BaseAuthResult))]
    public class GetPlayerDataRequest : BaseAuthorizedRequest
    {
        public GetPlayerDataRequest(Account account) : base(account) { }

        protected override string Method => "GET";
    }
}
