/*
 * Party invite in id-only form, where players appear as string ids under "invitedId" and
 * "invitingId" and the owning party appears as PartyId. UpdateUnconfirmPartyInvate uses only its
 * Id to find the matching full PartyInvite.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
	public class SimplePartyInvate : IJsonSerializable
	{
		public SimplePartyInvate() { }

		/// <summary>
		/// Must equal a PartyInvite.Id for that removal lookup to find anything.
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("invitedId")]
		public string InvitedId { get; private set; }

		[JsonProperty("invitingId")]
		public string InvitingId { get; private set; }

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

		[JsonProperty("partyId")]
		public string PartyId { get; private set; }

	}
}
