/*
 * Keeps the shared FriendsData filled by polling three server requests (friends, friend invites
 * and party invites), each in its own self-rescheduling loop. Each loop sends its request and
 * pushes every result into FriendsData. When the request completes or fails, the loop waits two
 * seconds on a timer and then calls itself again. The three IDisposable fields hold whichever
 * request or timer is current, so disposing them in StopLoop breaks every chain. Start begins
 * polling, OnDisable ends it, and WatingForGroup pauses it during a party wait.
 */
using Newtonsoft.Json;
using UniRx;
using System;
using UnityEngine;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    public class FriendMonitorBehaviour : MonoBehaviour
    {
        /// <summary>
        /// This is the gap between one request finishing and the next starting, not a fixed period:
        /// a request that takes 300 ms gives about 2.3 s between sends.
        /// </summary>
        private static readonly TimeSpan LoopFriendTime = TimeSpan.FromMilliseconds(2000);
        private static readonly TimeSpan LoopInvitesTime = TimeSpan.FromMilliseconds(2000);
        private static readonly TimeSpan LoopPartyInvateTime = TimeSpan.FromMilliseconds(2000);

        [SerializeField] private WaitingForFriendBehaviour partyWaiterBehaviour;
        /// <summary>
        /// Holds the friends loop's in-flight request subscription or its pending timer; the two
        /// fields below do the same for their loops.
        /// </summary>
        private IDisposable loopFriends;

        private IDisposable loopInvites;
        private IDisposable loopPartyes;

        /// <summary>
        /// Static and created once, so the data outlives this component and popups update it
        /// through the class rather than through Instance.
        /// </summary>
        public static readonly FriendsData FriendsData = new FriendsData();
        public static FriendMonitorBehaviour Instance { get; private set; }
        
        void Awake()
        {
            // Set in Awake so other objects can reach it from their Start; a later instance's
            // Awake overwrites it.
            Instance = this;
            FriendsData.Init();
        }

        private void Start()
        {
            StartLoop();
        }

        private void OnDisable()
        {
            StopLoop();
        }

        public void StartLoop()
        {
            LoopFriendsUpdating();
            LoopInvitesUpdating();
            LoopPartyUpdating();
        }

        public void StopLoop()
        {
            loopFriends.DisposeSafe();
            loopInvites.DisposeSafe();
            loopPartyes.DisposeSafe();
        }

        public void WatingForGroup(SimplePartyInvate party, PlayerMetaDataDef friend)
        {
            // Polling is halted for the whole wait. A null result or an error restarts it, a party
            // with a MatchId hands off to coop match search, and a party with an empty MatchId
            // leaves polling stopped.
            StopLoop();
            partyWaiterBehaviour.WaitForParty(party, friend).Subscribe(
                updatedParty =>
                {
                    if (updatedParty == null)
                        StartLoop();
                    else if (!updatedParty.MatchId.IsNullOrEmpty())
                        SearchMatchBehaviour.Instance.SearchCoopMatch(updatedParty.MatchId);
                },
                ex =>
                {
                    ex.Err();
                    StartLoop();
                });
        }

        private void LoopFriendsUpdating()
        {
            // Drops the timer that triggered this call, or any earlier request, before starting a
            // new one, so the loop keeps a single live chain.
            loopFriends.DisposeSafe();
            loopFriends = Executor.Execute(new GetFriendsRequest()).Subscribe(x =>
            {
                FriendsData.UpdateValue(x);
            }, ex =>
            {
                ex.Err();
                loopFriends.DisposeSafe();
                loopFriends = Observable.Timer(LoopFriendTime)
                    .Subscribe(_ => { LoopFriendsUpdating(); });
            }, () =>
            {
                // The finished request is released and replaced by a one-shot timer that calls
                // this method again, which is what keeps the loop going.
                loopFriends.DisposeSafe();
                loopFriends = Observable.Timer(LoopFriendTime)
                    .Subscribe(_ => { LoopFriendsUpdating(); });
            });
        }

        private void LoopInvitesUpdating()
        {
            loopInvites.DisposeSafe();
            loopInvites = Executor.Execute(new GetFriendsInvitesRequest()).Subscribe(x =>
            {
                FriendsData.UpdateValue(x);
            }, ex =>
            {
                ex.Err();
                loopInvites.DisposeSafe();
                loopInvites = Observable.Timer(LoopInvitesTime)
                   .Subscribe(_ => { LoopInvitesUpdating(); });
            }, () =>
            {
                loopInvites.DisposeSafe();
                loopInvites = Observable.Timer(LoopInvitesTime)
                    .Subscribe(_ => { LoopInvitesUpdating(); });
            });
        }

        private void LoopPartyUpdating()
        {
            loopPartyes.DisposeSafe();
            loopPartyes = Executor.Execute(new GetPartyInvitesRequest()).Subscribe(x =>
            {
                FriendMonitorBehaviour.FriendsData.UpdateValue(x);
               
            }, ex =>
            {
                ex.Err();
                loopPartyes.DisposeSafe();
                loopPartyes = Observable.Timer(LoopPartyInvateTime)
                    .Subscribe(_ => { LoopPartyUpdating(); });
            }, () =>
            {
                loopPartyes.DisposeSafe();
                loopPartyes = Observable.Timer(LoopPartyInvateTime)
                    .Subscribe(_ => { LoopPartyUpdating(); });
            });
        }
    }
}
