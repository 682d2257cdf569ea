/*
 * Declares only a path and a void emitted type over GetHttpRequest.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Settings
{
    [Path("/settings/refresh")]
    [Emits(typeof(void))]
    public class GetRefreshSettingsRequest : GetHttpRequest
    {
    }
}
