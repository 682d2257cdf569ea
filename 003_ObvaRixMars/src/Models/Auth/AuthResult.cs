using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Auth
{
	/// <summary>
	/// Server reply to a sign-in: the bearer token of the account and its player.
	/// </summary>
	public class AuthResult : BaseAuthResult
	{
		private AuthResult()
		{
		}

		[JsonProperty("token")]
		public string Token { get; private set; }
	}
}
