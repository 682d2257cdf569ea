/*
 * Party invite carrying full player metadata, where the JSON key "invited" fills Recipient and
 * "inviting" fills Sender, plus creation and finish times, state flags and LeftTime.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
    public class PartyInvite : IJsonSerializable
	{
		public PartyInvite(){}

		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("invited")]
		public PlayerMetaDataDef Recipient { get; private set; }
		
		[JsonProperty("inviting")]
		public PlayerMetaDataDef Sender { get; private set; }

		[JsonProperty("createAt")]
		public DateTime CreateAt { get; private set; }

		[JsonProperty("finishAt")]
		public DateTime FinishAt { get; private set; }

		[JsonProperty("isAccept")]
		public bool IsAccept { get; private set; }

		[JsonProperty("version")]
		public int Version { get; private set; }

		[JsonProperty("isDenied")]
		public bool IsDenied { get; private set; }

		[JsonProperty("isCanceled")]
		public bool IsCanceled { get; private set; }

		[JsonProperty("leftTime")]
		public int LeftTime { get; private set; }

		/// <summary>
		/// Identity is the Id alone; the Except calls in FriendsData use this override because the
		/// class does not implement IEquatable.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool isEqual = ReferenceEquals(obj, this);
			if (!isEqual)
			{
				var invate = obj as PartyInvite;
				isEqual = invate != null && invate.Id.Equals(this.Id);
			}

			return isEqual;
		}

		/// <summary>
		/// Typed overload using string.Equals, which also accepts a null Id; the object override
		/// above does not call it.
		/// </summary>
		protected bool Equals(PartyInvite other)
		{
			return string.Equals(Id, other.Id);
		}

		public override int GetHashCode()
		{
			return Id != null ? Id.GetHashCode() : 0;
		}
	}
}
