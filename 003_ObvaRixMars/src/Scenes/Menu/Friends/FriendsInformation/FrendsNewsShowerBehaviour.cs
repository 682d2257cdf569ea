/*
 * Shows short-lived friend news cards (new friend, incoming friend request, rejected request) as
 * they arrive from the friends data streams. At most maxVisibleItems cards are visible at once,
 * and anything beyond that waits in nextNews. Each shown card gets a timer that calls DeleteView
 * when it expires; DeleteView frees a slot, pulls the next queued item and redraws. The card views
 * under this GameObject are reused in order, and new ones are instantiated from the prefab only
 * when there are more visible items than existing views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation
{
    public class FrendsNewsShowerBehaviour : MonoBehaviour
    {
        [SerializeField] private GameObject newsItemPrefab;

        /// <summary>
        /// Upper bound on visibleNews.Count; when it is reached, new items go to nextNews instead
        /// of being shown.
        /// </summary>
        [SerializeField] private int maxVisibleItems = 3;
        /// <summary>
        /// Display durations in whole seconds for each kind of news, chosen in GetSecondTovisible.
        /// </summary>
        [SerializeField] private int delayVisibleFriend = 2;
        [SerializeField] private int delayVisibleInvite = 3;
        [SerializeField] private int delayVisibleRejectInvite = 1;

        /// <summary>
        /// Waiting items in arrival order; GetMorePriorityData takes from here when a slot frees
        /// up.
        /// </summary>
        private readonly List<FriendNewData> nextNews = new List<FriendNewData>();
        private readonly List<FriendNewData> visibleNews = new List<FriendNewData>();


        private void Start()
        {
            FriendMonitorBehaviour.FriendsData.NewFriend.Subscribe(NewFriend).AddTo(this);
            FriendMonitorBehaviour.FriendsData.NewGettingInvites.Subscribe(NewGetInvite).AddTo(this);
            FriendMonitorBehaviour.FriendsData.NewRejectInvites.Subscribe(NewRejectInvate).AddTo(this);
        }

        /// <summary>
        /// Does nothing unless the item is currently visible, so a second call for the same item is
        /// ignored, for example the expiry timer firing after a card was already closed by a
        /// button.
        /// </summary>
        public void DeleteView(FriendNewData data)
        {
            if (visibleNews.Contains(data))
            {
                visibleNews.Remove(data);
                ShowNext();
                UpdateVisibleNews();
            }
        }

        private void NewFriend(PlayerMetaDataDef newFriend)
        {
            MessageControllerBehaviour.Instance.ShowDevelopMessage($"New Friend {newFriend.UserName}");
            ShowNext(new FriendNewData(newFriend));
        }

        private void NewGetInvite(Invite invite)
        {
            MessageControllerBehaviour.Instance.ShowDevelopMessage($"New invite Friend {invite.Sender.UserName}");

            var tmp = invite;

            ShowNext(new FriendNewData(getInvate: tmp));
        }

        private void NewRejectInvate(Invite invite)
        {
            MessageControllerBehaviour.Instance.ShowDevelopMessage($"Reject {invite.Sender.UserName}");

            var tmp = invite;

            ShowNext(new FriendNewData(rejectInvate: tmp));
        }

        private void ShowNext(FriendNewData data = null)
        {
            if (visibleNews.Count < maxVisibleItems)
            {
                // An explicit item wins; with no argument (the call from DeleteView) the next
                // queued item is pulled instead, and nothing is shown if the queue is empty.
                var next = data ?? GetMorePriorityData();
                if (next != null)
                {
                    visibleNews.Add(next);
                    // The timer is only armed after the item is in visibleNews, because
                    // AddTimerToRemove checks that membership.
                    AddTimerToRemove(next);
                    UpdateVisibleNews();
                }
            }
            else
            {
                nextNews.Add(data);
            }
        }

        private FriendNewData GetMorePriorityData()
        {
            // A queued party invite is taken ahead of everything else; otherwise the oldest item
            // goes first.
            var result = nextNews.FirstOrDefault(x => x.NewParty != null) ?? nextNews.FirstOrDefault();
            //По приоритетам
            if (result != null)
                nextNews.Remove(result);
            return result;
        }

        private void AddTimerToRemove(FriendNewData data)
        {
            if (data != null)
            {
                if (visibleNews.Contains(data))
                {
                    var secondTimer = GetSecondTovisible(data);

                    // Fires once after the computed delay and removes the item on the main thread,
                    // which is where the Unity view updates in DeleteView must happen.
                    Observable.Timer(
                            TimeSpan.FromSeconds(secondTimer)).
                        SubscribeOnMainThread().
                        Subscribe(_ => DeleteView(data));
                }
            }
        }

        /// <summary>
        /// Picks the first non-null field in the order Friend, GetInvate, RejectInvate, NewParty,
        /// so an item with several fields set uses the earliest one. An item with none set gets 0
        /// seconds.
        /// </summary>
        private int GetSecondTovisible(FriendNewData data)
        {
            var result = 0;

            if (data != null)
            {
                if (data.Friend != null)
                {
                    result = delayVisibleFriend;
                }
                else if (data.GetInvate != null)
                {
                    result = delayVisibleInvite;
                }
                else if (data.RejectInvate != null)
                {
                    result = delayVisibleRejectInvite;
                }
                else if (data.NewParty != null)
                {
                    // LeftTime is in milliseconds and integer division drops the remainder, so
                    // 4500 becomes 4 seconds.
                    result = data.NewParty.LeftTime / 1000;
                }
            }
            return result;
        }
        
        private void UpdateVisibleNews()
        {
            var visibleData = visibleNews.ToArray();
            var queue = new Queue<FriendNewData>(visibleData);

            // The true argument also returns inactive children, so views hidden earlier are reused
            // before any new ones are created.
            var itemsBehavioures = gameObject.GetComponentsInChildren<FriendNewsViewBehaviour>(true);

            foreach (var itemsBehavioure in itemsBehavioures)
            {
                // Views are matched to visible items in order. With 2 items and 3 existing views,
                // the first two are filled and the third is hidden.
                var isActive = queue.Count > 0;
                itemsBehavioure.gameObject.SetActive(isActive);
                if (isActive)
                    itemsBehavioure.SetValue(queue.Dequeue());
            }

            // Whatever is still in the queue had no existing view. With 3 items and 1 view, two
            // prefabs are created here and linked back through SetParent.
            foreach (var item in queue)
            {
                var newViewObject = Instantiate(newsItemPrefab, gameObject.transform, false);
                var newViewController = newViewObject.GetComponent<FriendNewsViewBehaviour>();
                newViewController.SetParent(this);
                newViewController.SetValue(item);
            }
        }
    }

    /// <summary>
    /// One news entry that holds the single payload that is set, while the other fields stay null.
    /// It has no Equals override, so Contains and Remove in the shower match by reference.
    /// </summary>
    public class FriendNewData
    {
        public readonly PlayerMetaDataDef Friend;
        public readonly Invite RejectInvate;
        public readonly Invite GetInvate;
        public readonly PartyInvite NewParty;

        public FriendNewData(
            PlayerMetaDataDef friend = null,
            Invite rejectInvate = null,
            Invite getInvate = null,
            PartyInvite newParty = null)
        {
            Friend = friend;
            RejectInvate = rejectInvate;
            GetInvate = getInvate;
            NewParty = newParty;
        }
    }
}
