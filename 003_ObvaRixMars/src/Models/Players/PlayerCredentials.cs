/*
 * Account credentials read from JSON. CreatedAt and ActivedAt are kept as raw long numbers, and
 * nothing here converts them to dates.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Players
{
	public class PlayerCredentials : IJsonSerializable
	{
		private PlayerCredentials() { }

		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("token")]
		public string Token { get; set; }

		/// <summary>
		/// The JSON key "fbId" fills FacebookId.
		/// </summary>
		[JsonProperty("fbId")]
		public string FacebookId { get; set; }

		[JsonProperty("archived")]
		public bool Archived { get; set; }

		[JsonProperty("createdAt")]
		public long CreatedAt { get; set; }

		[JsonProperty("activedAt")]
		public long ActivedAt { get; set; }
	}
}
