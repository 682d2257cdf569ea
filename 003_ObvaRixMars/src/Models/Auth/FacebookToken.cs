using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Auth
{
	/// <summary>
	/// Wraps a Facebook access token for the server.
	/// </summary>
	public class FacebookToken : IJsonSerializable
	{
		public FacebookToken(string token)
		{
			Token = token;
		}

		[JsonProperty("token")]
		public string Token { get; private set; }
	}
}
