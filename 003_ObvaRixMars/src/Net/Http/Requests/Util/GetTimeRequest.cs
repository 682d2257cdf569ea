/*
 * Reads the current time as a string through a parameterless GetHttpRequest.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Util
{
    [Path("/utils/time/current")]
    [Emits(typeof(string))]
    public class GetTimeRequest : GetHttpRequest
    {
    }
}
