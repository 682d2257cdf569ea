/*
 * Popup that tells the player a friend invite they sent was turned down. RejectInvite stores the
 * invite, fills the message with the recipient's highlighted name and opens the popup. Any of the
 * close buttons shuts it.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups
{
    public class FriendRejectPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Text bodyText;
        [SerializeField] private Button[] closeButtons;

        public Invite CurrentInvate { get; private set; }

        private void Awake()
        {
            foreach (var closeButton in closeButtons)
                closeButton.OnClickAsObservable().Subscribe(_ => { Close(); }).AddTo(this);
        }

        public void RejectInvite(Invite invite)
        {
            CurrentInvate = invite;
            bodyText.text = string.Format(@_.GetString("Player {0}\nrejected your invite"),
                string.Format("<color=\"#FFBE27\">{0}</color>", invite.Recipient.UserName));
            Open();
        }
    }
}
