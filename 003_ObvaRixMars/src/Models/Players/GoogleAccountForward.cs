/*
 * Sends one Google token under the "token" key. ToString wraps the token in single quotes, so abc
 * becomes 'abc'.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Players
{
	public class GoogleAccountForward : IJsonSerializable
	{
		[JsonProperty("token")]
		public string Token { get; set; }

		public override string ToString()
		{
			return string.Format(
				"'{0}'",
				Token);
		}
	}
}
