/*
 * Wrapper for one id-only invite; UpdateDeleteInvate matches its Id.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends
{
	public class InviteStatus : IJsonSerializable
	{
		public InviteStatus()
		{
		}

		[JsonProperty("invite")]
		public SimpleInvite Invite { get; set; }
	}
}
