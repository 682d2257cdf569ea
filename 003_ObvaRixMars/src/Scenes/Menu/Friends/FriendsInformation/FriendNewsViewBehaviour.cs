/*
 * Renders one friend news card and carries out its accept or decline actions. SetValue switches on
 * whichever payload is set: it shows the matching group of objects, fills in the texts and, for a
 * party invite, starts a once-per-second countdown. Accept and Decline act only on friend requests
 * and party invites. Server calls go through Executor, and their completion callback ClearView
 * asks the parent shower to remove the card and stops the countdown.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation
{
    public class FriendNewsViewBehaviour : MonoBehaviour
    {
        [SerializeField] private Text[] titleTexts;
        [SerializeField] private Text bodyText;
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button declineButton;


        [SerializeField] private GameObject[] newFriedndObjects;
        [SerializeField] private GameObject[] getInviteObjects;
        [SerializeField] private GameObject[] decliteInviteObjects;
        [SerializeField] private GameObject[] newPartyObjects;

        /// <summary>
        /// Holds the four object groups so SetVisibleObjects can hide all of them before showing
        /// one.
        /// </summary>
        private GameObject[][] allGameObjects;

        private FriendNewData currentData;
        private FrendsNewsShowerBehaviour parent;
        private IDisposable timer;
        /// <summary>
        /// Remaining party invite time in milliseconds, decreased by 1000 on each countdown tick.
        /// </summary>
        private int timerLeftTime;

        private void Awake()
        {
            allGameObjects = new[] {newFriedndObjects, getInviteObjects, decliteInviteObjects, newPartyObjects};

            acceptButton.OnClickAsObservable().Subscribe(_ => Accept()).AddTo(this);
            declineButton.OnClickAsObservable().Subscribe(_ => Decline()).AddTo(this);
        }

        public void SetParent(FrendsNewsShowerBehaviour parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Needs the parent to be set through SetParent first. The parent ignores data that is no
        /// longer visible, so calling this twice is harmless.
        /// </summary>
        public void ClearView()
        {
            parent.DeleteView(currentData);
            RichRx.DisposeSafe(timer);
        }

       
        private void Decline()
        {
            // New-friend and rejected-request cards have no action, so the buttons do nothing for
            // them.
            if (currentData == null) return;

            if (currentData.GetInvate != null)
            {
                UnconfirmInvate(currentData.GetInvate);
            }
            else if (currentData.NewParty != null)
            {
                UnconfirmGroupInvate(currentData.NewParty);
            }
        }

        private void Accept()
        {
            if (currentData == null) return;

            if (currentData.GetInvate != null)
            {
                ConfirmInvate(currentData.GetInvate);
            }
            else if (currentData.NewParty != null)
            {
                ConfirmGroupInvate(currentData.NewParty);
            }
        }


        // ReSharper disable once MethodTooLong
        public void SetValue(FriendNewData data)
        {
            currentData = data;

            // Data is stored even when null, which leaves the buttons without an action; the
            // card's objects and texts keep whatever was shown before.
            if (data == null) return;

            // Uses the same field priority as the shower's GetSecondTovisible, so the content
            // shown and the display time always refer to the same kind of news.
            if (data.Friend != null)
            {
                SetNewFriend(data.Friend);
            }
            else if (data.GetInvate != null)
            {
                SetGetInvite(data.GetInvate);
            }
            else if (data.RejectInvate != null)
            {
                SetDecliteInvite(data.RejectInvate);
            }
            else if (data.NewParty != null)
            {
                SetNewParty(data.NewParty);
            }
        }
        
        private void SetNewFriend(PlayerMetaDataDef friend)
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu,Sound.Notification);
            SetVisibleObjects(newFriedndObjects);
            foreach (var titleText in titleTexts) titleText.text = "New friend".GetString().ToUpper();
            bodyText.text = string.Format("You and {0} are friends now".GetString(), $"<color=\"#FFBE27\">{friend.UserName}</color>");
        }

        private void SetGetInvite(Invite invite)
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu,Sound.Notification);
            SetVisibleObjects(getInviteObjects);
            foreach (var titleText in titleTexts)
                titleText.text = "New friend request".GetString().ToUpper();
            bodyText.text = string.Format("{0} <color=\"#FFBE27\">{1}</color>", "You have a friend request from".GetString(), invite.Sender.UserName);
        }

        private void SetDecliteInvite(Invite invite)
        {
            SetVisibleObjects(decliteInviteObjects);
            foreach (var titleText in titleTexts) titleText.text = invite.Recipient.UserName;
            bodyText.text = string.Format("Player {0} rejected your invite".GetString(), $"<color=\"#FFBE27\">{invite.Recipient.UserName}</color>");
        }

        private void SetNewParty(PartyInvite party)
        {
            SetVisibleObjects(newPartyObjects);
            foreach (var titleText in titleTexts) titleText.text = party.Sender.UserName;
            StartTimerForParty(party);
        }

        private void SetVisibleObjects(GameObject[] objects)
        {
            // All groups are hidden first so a reused card never keeps objects from its previous
            // kind; null groups and null entries are skipped.
            if (allGameObjects != null)
            {
                foreach (var gameObjects in allGameObjects.Where(x => x != null))
                    foreach (var go in gameObjects)
                        go.SetActive(false);
            }

            if (allGameObjects != null)
                foreach (var go in objects.Where(x => x != null))
                    go.SetActive(true);
        }

        private void ConfirmInvate(Invite invite)
        {
            // ClearView is passed as the completion handler, and in Rx completion does not follow
            // an error, so after a failed request the card stays until its timer removes it.
            Executor.Execute<InviteStatus>(new GetFriendsСonfirmRequest(invite.Id), true)
                .ToShowPocessView()
                .Subscribe(x =>
                {
                    FriendMonitorBehaviour.FriendsData.UpdateConfirmInvate(invite);
                    MessageControllerBehaviour.Instance.ShowDevelopMessage($"Confirm {x.Invite.SenderId}");
                }, ex => { ex.Err(); }, ClearView);
        }

        private void UnconfirmInvate(Invite invite)
        {
            Executor.Execute<InviteStatus>(new GetFriendsUnconfirmRequest(invite.Id), false)
                .ToShowPocessView()
                .Subscribe(x => { MessageControllerBehaviour.Instance.ShowDevelopMessage($"Unconfirm {x.Invite.SenderId}"); },
                    ex => ex.Err(), ClearView);
        }

        private void ConfirmGroupInvate(PartyInvite currentDataNewParty)
        {
            // The card is cleared by the callback that SearchCoopMatch receives, rather than right
            // away.
            SearchMatchBehaviour.Instance.SearchCoopMatch(currentDataNewParty, () => { ClearView(); });
        }

        private void UnconfirmGroupInvate(PartyInvite currentDataNewParty)
        {
            Executor.Execute<SimplePartyInvate>(new GetPartyInvitesUnconfirmRequest(currentDataNewParty.Id), true)
                .ToShowPocessView()
                .Subscribe(x =>
                    {
                        FriendMonitorBehaviour.FriendsData.UpdateUnconfirmPartyInvate(x);
                        MessageControllerBehaviour.Instance.ShowDevelopMessage($"Unconfirm {x.InvitedId}");
                    },
                    ex => ex.Err(), ClearView);
        }

        private void StartTimerForParty(PartyInvite party)
        {
            // A reused card may still have a countdown running from an earlier party invite, so it
            // is disposed before a new one starts.
            RichRx.DisposeSafe(timer);
            timerLeftTime = party.LeftTime;

            if (timerLeftTime > 0)
            {
                bodyText.text = $"{"invites you to party".GetString()} {Strings.TimerInvate(timerLeftTime)}";
                // Timer(1s).Repeat() ticks once per second. For 2500 ms the text shows 1500 after
                // one tick and 500 after two, and on the third tick the value reaches -500, so the
                // timer stops and the card is cleared.
                timer = Observable.Timer(TimeSpan.FromSeconds(1)).Repeat().Subscribe(x =>
                {
                    timerLeftTime -= 1000;
                    if (timerLeftTime > 0)
                        bodyText.text = $"{"invites you to party".GetString()} {Strings.TimerInvate(timerLeftTime)}";
                    else
                    {
                        RichRx.DisposeSafe(timer);
                        ClearView();
                    }
                });
            }
            else
            {
                // An invite that has already run out is removed at once and never shows a
                // countdown.
                ClearView();
            }
        }
    }
}
