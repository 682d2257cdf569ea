/*
 * Shows incoming party invites one at a time in a popup and holds the rest in partyInvites without
 * duplicates. PartyReceived being null is taken to mean the popup is free. When an invite is
 * removed upstream, it is dropped from the queue, and if the popup is showing it, the popup is
 * cancelled. After a popup result other than accept, the queued invite with the least time left
 * opens next.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation
{
    public class GroupRequestsHandlerBehaviour : MonoBehaviour
    {
        [SerializeField] private GroupInvitePopupBehaviour groupInvitePopup;

        private readonly List<PartyInvite> partyInvites = new List<PartyInvite>();

        private void Start()
        {
            FriendMonitorBehaviour.FriendsData.NewPartyInvites.Subscribe(NewGroupInvate).AddTo(this);
            FriendMonitorBehaviour.FriendsData.RemovedParty.Subscribe(RemoveGroupInvate).AddTo(this);
        }

        private void NewGroupInvate(PartyInvite invite)
        {
            Messages.MessageControllerBehaviour.Instance.ShowDevelopMessage($"PartyInvite {invite.Sender.UserName}");

            if (groupInvitePopup.PartyReceived == null)
            {
                OpenPopup(invite);
            }
            else
            {
                // Duplicates are skipped because a hidden popup sends its invite back through this
                // method.
                if (!partyInvites.Contains(invite))
                    partyInvites.Add(invite);
            }
        }

        private void RemoveGroupInvate(PartyInvite invite)
        {
            Messages.MessageControllerBehaviour.Instance.ShowDevelopMessage($"Removed PartyInvite {invite.Sender.UserName}");

            if (partyInvites.Contains(invite))
            {
                partyInvites.Remove(invite);
            }

            // Checked for null first, because an idle popup has no PartyReceived to compare
            // against.
            if (groupInvitePopup.PartyReceived != null && groupInvitePopup.PartyReceived.Equals(invite))
            {
                groupInvitePopup.CancelInvate();
            }
        }

        
        private void OpenPopup(PartyInvite invite)
        {
            groupInvitePopup.OpenIvate(invite).Subscribe(result =>
            {
                // Accepting starts the coop match search and does not open the next invite.
                if (result == GroupInvitePopupBehaviour.PartyInvateResult.Accept)
                {
                    SearchMatchBehaviour.Instance.SearchCoopMatch(invite, () => { });
                }
                else
                {
                    if (result == GroupInvitePopupBehaviour.PartyInvateResult.Refuse)
                    {
                        // Refusing tells the server and then falls through to ShowNext, since
                        // Refuse is not HiddenOpen.
                        UnconfirmGroupInvate(invite);
                    }

                    if (result == GroupInvitePopupBehaviour.PartyInvateResult.HiddenOpen)
                    {
                        // A hidden popup puts its invite back: it reopens if the popup is free,
                        // and otherwise it joins the queue.
                        NewGroupInvate(invite);
                    }
                    else
                    {
                    ShowNext();
                    }
                }
            });
        }
        
        private void UnconfirmGroupInvate(PartyInvite currentDataNewParty)
        {
            // Fire-and-forget: the local data is updated on success, errors are reported, and
            // nothing happens on completion.
            Executor.Execute<SimplePartyInvate>(new GetPartyInvitesUnconfirmRequest(currentDataNewParty.Id), true)
                .ToShowPocessView()
                .Subscribe(x =>
                    {
                        FriendMonitorBehaviour.FriendsData.UpdateUnconfirmPartyInvate(x);
                        Messages.MessageControllerBehaviour.Instance.ShowDevelopMessage($"Unconfirm {x.InvitedId}");
                    },
                    ex => ex.Err(), () => { });
        }

        private void ShowNext()
        {
            if (partyInvites.Count > 0)
            {
                // Most urgent first: with queued LeftTime values of 30000 and 5000, the 5000
                // invite opens.
                var nextInvite = partyInvites.OrderBy(x => x.LeftTime).FirstOrDefault();
                if (nextInvite != null)
                {
                    partyInvites.Remove(nextInvite);

                    OpenPopup(nextInvite);
                }
            }
        }
    }
}
