/*
 * Received and sent party invites; UpdateValue(PartyInvates) drops canceled entries from each
 * array before assigning it.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
	public class PartyInvates : IJsonSerializable
	{
		public PartyInvates()
		{
		}

		[JsonProperty("getInvites")]
		public PartyInvite[] GetInvites { get; private set; }

		[JsonProperty("sendInvites")]
		public PartyInvite[] SendInvites { get; private set; }
	}
}
