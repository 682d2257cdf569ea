/*
 * Friend invite in id-only form, where the "recipient" and "sender" keys carry player id strings
 * rather than the metadata objects that Invite reads from the same keys.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends
{
	public class SimpleInvite : IJsonSerializable
	{
		private SimpleInvite()
		{
		}

		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("recipient")] 
		public string RecipientId { get; private set; }

		[JsonProperty("sender")] 
		public string SenderId { get; private set; }

		[JsonProperty("isAccept")]
		public bool IsAccept { get; private set; }

		[JsonProperty("version")]
		public int Version { get; private set; }

		[JsonProperty("isDenied")]
		public bool IsDenied { get; private set; }

		[JsonProperty("isCanceled")]
		public bool IsCanceled { get; private set; }
	}
}
