/*
 * Waits for an invited friend to accept a party invite and then for that party to get a match.
 * WaitForParty stores the invite and friend, draws the text, starts polling the invite once a
 * second and returns a subject. An accepted invite with a party id switches polling to that party.
 * The subject emits the party once it has a MatchId. It emits null on a missing, denied, cancelled
 * or expired invite, on a request error, or after a successful cancel. FinishWaiting completes the
 * subject, closes the panel and clears the stored invite and friend.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.Party
{
    public class WaitingForFriendBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Text bodyText;
        [SerializeField] private Text temerText;
        [SerializeField] private Button cancelButton;

        /// <summary>
        /// Delay between the end of one invite request and the start of the next.
        /// </summary>
        private static readonly TimeSpan LoopPartyInvateUpdatingTime = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan LoopPartyUpdatingTime = TimeSpan.FromSeconds(1);


        /// <summary>
        /// Each of these two fields holds either the running request subscription or the timer that
        /// will start the next one.
        /// </summary>
        private IDisposable updatingInvateParty;
        private IDisposable updatingParty;
        private Subject<PartyObject> waitSubject;

        private SimplePartyInvate partyInvate;
        private PlayerMetaDataDef currentFriend;

        /// <summary>
        /// Subscription of the cancel request, disposed when waiting finishes.
        /// </summary>
        private IDisposable disposable;
        
        private void Awake()
        {
            cancelButton.OnClickAsObservable().Subscribe(_ => CancelWaiting()).AddTo(this);
        }

        /// <summary>
        /// The returned observable emits exactly once per normal finish: a party with a MatchId, or
        /// null.
        /// </summary>
        public IObservable<PartyObject> WaitForParty(SimplePartyInvate party, PlayerMetaDataDef friend)
        {
            partyInvate = party;
            currentFriend = friend;
            waitSubject = new Subject<PartyObject>();
            UpdateView(partyInvate);
            LoopInvatePartyUpdating();
            Open();

            return waitSubject;
        }

        private void UpdateView(SimplePartyInvate party)
        {
            if (null != currentFriend && null != party)
            {
                titleText.text = "Party invate".GetString().ToUpper();
                // The friend's name is wrapped in a rich-text color tag and inserted into the
                // localized sentence.
                bodyText.text = string.Format("Waiting for {0} to accept invitation".GetString(), string.Format("<color=\"#FFBE27\">{0}</color>", currentFriend.UserName));
                temerText.text = Strings.TimerInvate(party.LeftTime);
            }
        }

        /// <summary>
        /// Called with each invite state from polling. An accepted invite without a party id yet,
        /// and with time left, changes nothing, so invite polling goes on.
        /// </summary>
        private void UpdatedParty(SimplePartyInvate partyInvite)
        {
            UpdateView(partyInvite);
            if (null != waitSubject)
            {
                if(null == partyInvite)
                {
                    FinishWaiting(null);
                }
                else if (partyInvite.IsAccept && !string.IsNullOrEmpty(partyInvite.PartyId))
                {
                    // LoopPartyUpdating disposes the invite loop, so only party polling continues
                    // from here.
                    LoopPartyUpdating(partyInvite.PartyId);
                    WxLogger.Info("Find Party " + partyInvite.PartyId);
                }
                else if (partyInvite.IsDenied || partyInvite.IsCanceled || partyInvite.LeftTime <= 0)
                {
                    // LeftTime of zero or less counts as an expired invite.
                    FinishWaiting(null);
                }
            }
        }

        private void CancelWaiting()
        {
            // The invite is deleted on the server first. Waiting ends only when that request
            // succeeds. On error it is only logged, the panel stays open and polling continues.
            var deleteInviteRequest = new DeletePartyInvitesRequest(partyInvate.Id);
            disposable = deleteInviteRequest.Execute<InvateStatus>()
                .Subscribe(x => FinishWaiting(null), 
                    ex => WxLogger.Err(ex));
        }

        private void LoopPartyUpdating(string partyId)
        {
            var getPartyByIdRequest = new GetPartyRequest(partyId);
            // Stopping the invite loop keeps the two polling loops from running at the same time.
            updatingInvateParty.DisposeSafe();
            updatingParty.DisposeSafe();
            updatingParty = getPartyByIdRequest.Execute<PartyStatus>().Subscribe(x =>
            {
                // An empty MatchId means the party has no match yet, so a new GetPartyRequest is
                // scheduled one second later.
                if (string.IsNullOrEmpty(x.Party.MatchId))
                {
                    updatingParty.DisposeSafe();
                    updatingParty = Observable.Timer(LoopPartyUpdatingTime).Subscribe(_ => LoopPartyUpdating(partyId));
                }
                else
                {
                    WxLogger.Info("Find party.MatchId " + x.Party.MatchId);
                    FinishWaiting(x.Party);
                }
            }, ex => { 
                WxLogger.Err(ex);
                FinishWaiting(null); 
            });
        }

        private void LoopInvatePartyUpdating()
        {
            if(null == partyInvate)
            {
                return;
            }

            var req = new GetInviteRequest(partyInvate.Id);
            updatingInvateParty.DisposeSafe();
            // The invite request is resent one second after the previous one completes, so polls
            // never overlap.
            updatingInvateParty = req.Execute<InvateStatus>().Subscribe(x =>
            {
                UpdatedParty(x.Invite);
            }, ex => {
                WxLogger.Err(ex);
                FinishWaiting(null); 
            }, () => 
            {
                updatingInvateParty.DisposeSafe();
                updatingInvateParty = Observable.Timer(LoopPartyInvateUpdatingTime).Subscribe(_ => LoopInvatePartyUpdating());
            });
        }

        /// <summary>
        /// Party polling and the cancel request are stopped before the result is emitted. Then the
        /// panel closes and the stored invite and friend are cleared.
        /// </summary>
        private void FinishWaiting(PartyObject partyObject)
        {
            updatingParty.DisposeSafe();
            disposable.DisposeSafe();
            waitSubject.OnNext(partyObject);
            waitSubject.OnCompleted();
            Close();
            currentFriend = null;
            partyInvate = null;
        }
    }
}
