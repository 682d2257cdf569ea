/*
 * Keeps the player's friend list, sent and received friend invites, and sent and received party
 * invites, each replaced as a whole array built from a deserialized payload. Most private setters
 * raise a property change and diff the old array against the new one, pushing added friends, new
 * or removed invites and declined invites onto Rx subjects that are exposed as observables. The
 * friend and friend-invite arrays are written to PrefsStorage after each change. Init reads them
 * back by assigning fields directly, so no events fire at startup, and party invites are never
 * persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UniRx;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Friends
{
	public class FriendsData : BaseNotifyPropertyChanged
	{
		private readonly Subject<PlayerMetaDataDef> newFriendSubject = new Subject<PlayerMetaDataDef>();
		private readonly Subject<Invite> newGettingInvitesSubject = new Subject<Invite>();
		private readonly Subject<Invite> newRejectInvitesSubject = new Subject<Invite>();
		private readonly Subject<PartyInvite> newPartyInviteSubject = new Subject<PartyInvite>();
		private readonly Subject<PartyInvite> removedPartyInviteSubject = new Subject<PartyInvite>();
		private PlayerMetaDataDef[] friends;
		private Invite[] sendInvites;
		private Invite[] getInvites;
		private PartyInvite[] getPartyInvites;
		private PartyInvite[] sendPartyInvites;

		public PlayerMetaDataDef[] Friends
		{
			get => friends;
			private set
			{
				// The guard compares references only, so it skips just when the same array
				// instance is assigned again; every UpdateValue builds a fresh array with ToArray.
				if (value == friends)
					return;
				var old = friends;
				friends = value;
				// Emits nothing on the first load while old is still null, nor when the count is
				// unchanged; see CheckNewValues.
				CheckNewValues(old, value, newFriendSubject);
				OnPropertyChanged(nameof(Friends));
				SaveStatus();
			}
		}

		public Invite[] SendInvites
		{
			get => sendInvites;
			private set
			{
				if (value == sendInvites)
					return;
				var old = sendInvites;
				sendInvites = value;
				// Invites in the old array but missing from the new one are held until the next
				// Friends change, which decides whether they count as rejected.
				CheckRejectInvates(old, value, newRejectInvitesSubject);
				OnPropertyChanged(nameof(SendInvites));
				SaveStatus();
			}
		}

		public Invite[] GetInvites
		{
			get => getInvites;
			private set
			{
				if (value == getInvites)
					return;
				var old = getInvites;
				getInvites = value;
				CheckNewValues(old, value, newGettingInvitesSubject);
				OnPropertyChanged(nameof(GetInvites));
				SaveStatus();
			}
		}

		public PartyInvite[] GetPartyInvites
		{
			get => getPartyInvites;
			private set
			{
				if (value == getPartyInvites)
					return;
				var old = getPartyInvites;
				getPartyInvites = value;
				// A null old array makes every received invite count as new, so the first party
				// payload announces all of them.
				CheckPartyInvates(old, value, newPartyInviteSubject);
				// Arguments are swapped here, so invites in the old array but not the new one go
				// to RemovedParty: old [A,B] and new [B] emits A.
				CheckPartyInvates(value, old, removedPartyInviteSubject);
				OnPropertyChanged(nameof(GetPartyInvites));
			}
		}

		public PartyInvite[] SendPartyInvites
		{
			get => sendPartyInvites;
			private set
			{
				if (value == sendPartyInvites)
					return;
				sendPartyInvites = value;
				OnPropertyChanged(nameof(SendPartyInvites));
			}
		}

		public IObservable<PlayerMetaDataDef> NewFriend => newFriendSubject;

		public IObservable<Invite> NewGettingInvites => newGettingInvitesSubject;

		public IObservable<Invite> NewRejectInvites => newRejectInvitesSubject;

		public IObservable<PartyInvite> NewPartyInvites => newPartyInviteSubject;

		public IObservable<PartyInvite> RemovedParty => removedPartyInviteSubject;

		public void Init()
		{
			var status = PrefsStorage.Instance.FriendStatus;
			if (status == null)
				return;

			friends = status.Friends;
			sendInvites = status.SendInvites;
			getInvites = status.GetInvites;
		}

		public void UpdateValue(GetFriends getFriends)
		{
            // Sorted by IsOnline, then UserName, into a new array so the setter's reference check
            // passes.
            Friends = getFriends.Friends
                .OrderBy(x => x.IsOnline)
                .ThenBy(x => x.UserName)
                .ToArray();
		}

		public void UpdateValue(Invites invites)
		{
			// Canceled invites are dropped first, and SendInvites is set before GetInvites, so its
			// reject check is queued before NewGettingInvites fires; each setter saves on its own.
			SendInvites = invites.SendInvites.Where(x => !x.IsCanceled).ToArray();
			GetInvites = invites.GetInvites.Where(x => !x.IsCanceled).ToArray();
		}

		public void UpdateValue(PartyInvates invites)
		{
			SendPartyInvites = invites.SendInvites.Where(x => !x.IsCanceled).ToArray();
			GetPartyInvites = invites.GetInvites.Where(x => !x.IsCanceled).ToArray();
		}

		public void ClearStatus()
		{
			// Clears storage and the three persisted fields without raising changes; the party
			// invite arrays keep their values.
			PrefsStorage.Instance.FriendStatus = null;
			friends = null;
			sendInvites = null;
			getInvites = null;
		}

		public void UpdateValue(DeletedFriend deletedFriend)
		{
			if (deletedFriend?.FriendRemoved != null && Friends != null)
			{
				var friendsList = Friends.ToList();
				// Matches on PlayerId; when nothing matches, the array is still rebuilt and
				// reassigned, so listeners and storage are updated anyway.
				var removed = Friends.FirstOrDefault(x =>
					x != null && Equals(x.PlayerId, deletedFriend.FriendRemoved.PlayerId));
				friendsList.Remove(removed);
				Friends = friendsList.ToArray();
			}
		}

		public void UpdateDeleteInvate(InviteStatus deletedInvite)
		{
			if (deletedInvite?.Invite != null && SendInvites != null)
			{
				var invitesList = SendInvites.ToList();
				// Unless that invite is marked canceled, the SendInvites setter queues it in
				// CheckRejectInvates and reports it as rejected if the next Friends update lacks
				// its recipient.
				var removed = SendInvites.FirstOrDefault(x => x != null && Equals(x.Id, deletedInvite.Invite.Id));
				invitesList.Remove(removed);
				SendInvites = invitesList.ToArray();
			}
		}

		public void UpdateDeclineInvate(Invite deletedInvite)
		{
			if (deletedInvite != null && GetInvites != null)
			{
				var invitesList = GetInvites.ToList();
				var removed = GetInvites.FirstOrDefault(x => x != null && Equals(x.Id, deletedInvite.Id));
				invitesList.Remove(removed);
				GetInvites = invitesList.ToArray();
			}
		}

		public void UpdateConfirmInvate(Invite confirmInvate)
		{
			if (confirmInvate?.Sender != null && Friends != null)
			{
				var newFriends = Friends.ToList();
				// There is no duplicate check; the count grows by one, so CheckNewValues emits the
				// sender on NewFriend.
				newFriends.Add(confirmInvate.Sender);
				Friends = newFriends.ToArray();
			}
		}

		public void UpdateUnconfirmPartyInvate(SimplePartyInvate partyInvite)
		{
			if (partyInvite != null && GetPartyInvites != null)
			{
				var list = GetPartyInvites.ToList();
				var invite = list.FirstOrDefault(x => x.Id.Equals(partyInvite.Id));
				// GetPartyInvites is reassigned only when the Id matches, and the reversed diff in
				// its setter then emits the dropped invite on RemovedParty.
				if (invite != null)
				{
					list.Remove(invite);
					GetPartyInvites = list.ToArray();
				}
			}
		}

		#region PrivateFuncrions

		/// <summary>
		/// Emits each item of newValue that is not in old; Except matches PartyInvite by Id through
		/// its Equals and GetHashCode.
		/// </summary>
		private void CheckPartyInvates(PartyInvite[] old, [NotNull] PartyInvite[] newValue,
			[NotNull] IObserver<PartyInvite> subject)
		{
			if (newValue != null)
			{
				var updatedInvates = newValue;
				if (old != null)
					updatedInvates = updatedInvates.Except(old).ToArray();

				foreach (var updatedInvate in updatedInvates)
					subject.OnNext(updatedInvate);
			}
		}

		private void CheckRejectInvates([CanBeNull] Invite[] invited, [CanBeNull] Invite[] newValue,
			[NotNull] IObserver<Invite> subject)
		{
			if (invited != null && newValue != null)
			{
				// Candidates are invites that left the sent list and are not marked canceled.
				var rejected = invited.Except(newValue).Where(x => !x.IsCanceled).ToArray();
				IDisposable watingNextUpdateFriend = null;

				// Waits for the first value of the Friends change stream, reports as declined the
				// candidates whose recipient is absent from that list, then disposes this one-shot
				// subscription. Example: invites to P1 and P2 drop out and the next list contains
				// P1, so only the invite to P2 is emitted.
				watingNextUpdateFriend = this.OnPropertyChanges(x => x.Friends, x => x.Friends)
					.Subscribe(updatedFriends =>
					{
						var declinedInvites = rejected
							.Where(x => updatedFriends.All(p => !p.PlayerId.Equals(x.Recipient.PlayerId)));
						foreach (Invite rejectedInvites in declinedInvites)
							subject.OnNext(rejectedInvites);

						watingNextUpdateFriend.DisposeSafe();
					});
			}
		}

		private static void CheckNewValues<T>([CanBeNull] ICollection<T> old, [CanBeNull] ICollection<T> newValue,
			[NotNull] IObserver<T> subject)
		{
			// Both arrays must exist and differ in length: old [A,B] with new [A,C] emits nothing,
			// while new [A,B,C] emits C.
			if (old != null && newValue != null && old.Count != newValue.Count)
			{
				var added = newValue.Except(old).ToArray();
				foreach (var friend in added)
					subject.OnNext(friend);
			}
		}

		private void SaveStatus()
		{
			// Stores a new FriendStatus snapshot holding the current array references; party
			// invites are not part of it.
			PrefsStorage.Instance.FriendStatus = new FriendStatus
			{
				Friends = friends,
				SendInvites = sendInvites,
				GetInvites = getInvites
			};
		}

		#endregion
	}

	/// <summary>
	/// Persisted friend state with the JSON keys each array is written under.
	/// </summary>
	public class FriendStatus : IJsonSerializable
	{
		[JsonProperty("friends")] public PlayerMetaDataDef[] Friends;
		[JsonProperty("sendInvites")] public Invite[] SendInvites;
		[JsonProperty("getInvites")] public Invite[] GetInvites;
	}
}
