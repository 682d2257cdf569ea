/*
 * Wrapper for one id-only party invite read from the "invite" key.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
	public class InvateStatus : IJsonSerializable
	{
		public InvateStatus()
		{
		}

		[JsonProperty("invite")]
		public SimplePartyInvate Invite { get; private set; }
	}
}
