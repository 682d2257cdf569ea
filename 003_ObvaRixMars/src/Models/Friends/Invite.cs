/*
 * Friend invite read from JSON, carrying both players as full metadata along with flags for its
 * state.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
	public class Invite : IJsonSerializable
	{
		private Invite()
		{
		}

		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("recipient")]
		public PlayerMetaDataDef Recipient { get; private set; }

		[JsonProperty("sender")]
		public PlayerMetaDataDef Sender { get; private set; }

		[JsonProperty("isAccept")]
		public bool IsAccept {get; private set; }

		[JsonProperty("version")] 
		public int Version { get; private set; }

		[JsonProperty("isDenied")]
		public bool IsDenied { get; private set; }

		[JsonProperty("isCanceled")]
		public bool IsCanceled { get; private set; }
		
		/// <summary>
		/// Equal when it is the same reference or has the same Id, so a fresh copy with changed
		/// flags counts as the same invite in the Except diffs of FriendsData.
		/// </summary>
		public override bool Equals(object obj)
		{
			var result = ReferenceEquals(this, obj);
			if (!result)
			{
				var invite = obj as Invite;
				if (invite != null) result = Id.Equals(invite.Id);
			}
			return result;
		}

		/// <summary>
		/// Hashes only the Id to stay consistent with Equals; a null Id hashes to zero.
		/// </summary>
		public override int GetHashCode()
		{
			return Id != null ? Id.GetHashCode() : 0;
		}

		public void Canceled()
		{
			IsCanceled = true;
		}
	}
}
