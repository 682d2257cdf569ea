/*
 * Result of an invite request: the invite in id-only form, an IsNew flag and the player metadata
 * stored under "player".
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
	public class InviteResult : IJsonSerializable
	{
		private InviteResult()
		{
		}

		[JsonProperty("invite")]
		public SimpleInvite SendInvite { get; set; }

		[JsonProperty("isNew")]
		public bool IsNew { get; private set; }

		[JsonProperty("player")]
		public PlayerMetaDataDef Player { get; private set; }
	}
}
