/*
 * Carries Game Center player fields (player and bundle IDs, timestamp, salt, signature, public key
 * URL) under camelCase JSON keys. It also gives a hand-built text form for output.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Players
{
	public class GameCenterAccountForward : IJsonSerializable
	{
		[JsonProperty("playerId")]
		public string ApplePlayerId { get; set; }

		[JsonProperty("bundleId")]
		public string BundleId { get; set; }

		[JsonProperty("timestamp")]
		public long Timestamp { get; set; }

		[JsonProperty("salt")]
		public string Salt { get; set; }

		[JsonProperty("signature")]
		public string Signature { get; set; }

		[JsonProperty("publicKeyUrl")]
		public string PublicKeyUrl { get; set; }

		public override string ToString()
		{
			// The values go in exactly as string.Format renders them. Timestamp, a long, appears
			// as quoted text, for example "timestamp":"1700".
			return string.Format("playerId\":\"{0}\",\"bundleId\":\"{1}\",\"timestamp\":\"{2}\",\"salt\":\"{3}\",\"signature\":\"{4}\",\"publicKeyUrl\":\"{5}\"", ApplePlayerId, BundleId, Timestamp, Salt, Signature, PublicKeyUrl);
		}
	}
}
