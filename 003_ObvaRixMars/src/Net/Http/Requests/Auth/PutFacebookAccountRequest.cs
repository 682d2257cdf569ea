/*
 * POST to the Facebook auth path that carries the token as a JSON body. It is authorized with the
 * given account, falling back to the current one when that is null.
 */
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Auth {
	[Path("/auth/facebook")]
	[Emits(typeof(AuthResult))]

	public class PutFacebookAccountRequest : PayloadAuthorizedRequest {
		public PutFacebookAccountRequest(FacebookToken token, Account account) : base(token.AsJsonString(), account) {
		}

		protected override string Method => Methods.Post;
		
		protected override string MimeType => PayloadHttpRequest.MimeTypes.Json;
	}
}
