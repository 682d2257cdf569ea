/*
 * Popup for an incoming friend request. OpenInvite shows the sender and enables both buttons, and
 * Confirm or Unconfirm sends the matching request by invite id. Both buttons are disabled while a
 * request runs, and the popup closes when it completes. A confirmed invite is also passed to the
 * shared FriendsData.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups
{
    public class FriendRequestPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Text bodyText;
        [SerializeField] private Button unconfirmButton;
        [SerializeField] private Button confirmButton;

        public Invite CurrentInvate { get; private set; }

        private void Awake()
        {
            unconfirmButton.OnClickAsObservable().Subscribe(_ => { Unconfirm(); }).AddTo(this);
            confirmButton.OnClickAsObservable().Subscribe(_ => { Confirm(); }).AddTo(this);
        }

        public void OpenInvite(Invite invite)
        {
            CurrentInvate = invite;
            bodyText.text = string.Format("{0}\n<color=\"#FFBE27\">{1}</color>",
                @_.GetString("You have a friend request from"), invite.Sender.UserName);
            UpdateInteractableButtons(true);
            Open();
        }

        private void Confirm()
        {
            // Both buttons are always toggled together, so checking one of them blocks a second
            // press of either while a request is pending.
            if (unconfirmButton.interactable)
            {
                UpdateInteractableButtons(false);
                Executor.Execute(new GetFriendsСonfirmRequest(CurrentInvate.Id), true).ToShowPocessView().Subscribe(x =>
                {
                    // Once the server accepts, the local data is updated with the stored invite
                    // rather than with the response.
                    FriendMonitorBehaviour.FriendsData.UpdateConfirmInvate(CurrentInvate);
                    Messages.MessageControllerBehaviour.Instance.ShowDevelopMessage("Confirm " + x.Invite.SenderId);
                },e =>{
                    // On error the popup stays open with both buttons disabled until Close or the
                    // next OpenInvite re-enables them.
                    e.Err();
                    }, () =>
                {
                    Close();
                });
            }
        }

        private void Unconfirm()
        {
            if (unconfirmButton.interactable)
            {
                UpdateInteractableButtons(false);
                Executor.Execute(new GetFriendsUnconfirmRequest(CurrentInvate.Id)).ToShowPocessView().Subscribe(x =>
                {
                    Messages.MessageControllerBehaviour.Instance.ShowDevelopMessage("Unconfirm " + x.Invite.SenderId);
                }, e =>
                {
                    e.Err();
                },() =>
                {
                    Close();
                });
            }
        }

        public override void Close()
        {
            // Re-enables the buttons before closing so the popup does not reopen with them locked.
            UpdateInteractableButtons(true);
            base.Close();
        }

        private void UpdateInteractableButtons(bool interactable)
        {
            unconfirmButton.interactable = interactable;
            confirmButton.interactable = interactable;
        }
    }
}
