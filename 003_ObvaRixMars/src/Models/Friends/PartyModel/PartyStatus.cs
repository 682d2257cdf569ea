/*
 * Wrapper that carries one PartyObject under the JSON key "party".
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
	public class PartyStatus : IJsonSerializable
	{
		public PartyStatus()
		{
		}

		[JsonProperty("party")]
		public PartyObject Party { get; private set; }
	}
}
