/*
 * Sent and received friend invites, which UpdateValue(Invites) filters for canceled entries before
 * assigning.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
	public class Invites : IJsonSerializable
	{
		private Invites()
		{
		}

		[JsonProperty("sendInvites")]
		public Invite[] SendInvites { get; set; }

		[JsonProperty("getInvites")]
		public Invite[] GetInvites { get; set; }
	}
}
