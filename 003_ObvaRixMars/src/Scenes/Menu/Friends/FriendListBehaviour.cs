namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using UniRx;

    using ObvaRix.Mars.Models.Friends;
    using ObvaRix.Mars.Models.Meta;
    using ObvaRix.Mars.Scenes.Menu.Friends.Scroll;
    using ObvaRix.Mars.Util;

    public class FriendListBehaviour : BaseScrollContentBehaviour<FriendCellData, FriendCellBehaviour>
    {
        /// <summary>
        /// Each of the three collections rebuilds the whole list when it changes; a change to
        /// several at once rebuilds it several times.
        /// </summary>
        void Start()
        {
            FriendMonitorBehaviour.FriendsData.OnPropertyChanges(x => x.Friends, x => x.Friends)
                .Subscribe(_ =>
                {
                    UpdatingItems();
                }).AddTo(this);

            FriendMonitorBehaviour.FriendsData.OnPropertyChanges(x => x.SendInvites, x => x.SendInvites)
                .Subscribe(_ =>
                {
                    UpdatingItems();
                }).AddTo(this);

            FriendMonitorBehaviour.FriendsData.OnPropertyChanges(x => x.GetInvites, x => x.GetInvites)
                .Subscribe(_ =>
                {
                    UpdatingItems();
                }).AddTo(this);
        }

        /// <summary>
        /// Rebuilds on every enable, because changes made while the object was inactive may have
        /// been missed.
        /// </summary>
        void OnEnable()
        {
            UpdatingItems();
        }

        /// <summary>
        /// Rows are ordered friends first, then sent invitations, then received ones. A null
        /// collection adds no rows, so the list can be empty.
        /// </summary>
        void UpdatingItems()
        {
            var items = new List<FriendCellData>();

            var friendsData = FriendMonitorBehaviour.FriendsData;
            if (friendsData.Friends != null)
            {
                items.AddRange(FriendMonitorBehaviour.FriendsData.Friends.Select(x => new FriendCellData(x)));
            }

            if (friendsData.SendInvites != null)
            {
                items.AddRange(FriendMonitorBehaviour.FriendsData.SendInvites.Select(x =>
                {
                    // Assigning to an Invite local converts or narrows the element type so it
                    // matches the constructor parameter.
                    Invite y = x;
                    return new FriendCellData(null, y);
                }));
            }

            if (friendsData.GetInvites != null)
            {
                items.AddRange(FriendMonitorBehaviour.FriendsData.GetInvites.Select(x =>
                {
                    Invite y = x;
                    return new FriendCellData(null, null, y);
                }));
            }

            // Setting Items replaces the whole array instead of changing it in place.
            this.Items = items.ToArray();
        }
   
    }
}
