/*
 * A GET request with no path, query or payload of its own.
 */
namespace ObvaRix.Mars.Net.Http {
    public class GetHttpRequest : BaseHttpRequest {
        protected override string Method => Methods.Get;
    }
}
