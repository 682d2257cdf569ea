/*
 * Popup that sends a friend invite for a typed friend code. It moves between three states: entry,
 * sent and failed. SetState shows the matching layout, and SetWindowSize resizes the panel for
 * that state. Open resets to entry, and typing enables the add button once the code has the
 * expected length. Pressing the button sends an invite request whose success or failure picks the
 * next state. Retry returns to entry without clearing the typed code.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Wire;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups
{
    public class FriendAddPopupBehaviour : UiNavogationItemBehaviour
    {
        private enum State
        {
            Adding = 0,
            Invited,
            ErrorInvited,
        }
            
        [SerializeField] private Button[] closeButtons;
        [SerializeField] private InputField codeInputField;

        [SerializeField] private Button addedButton;
        [SerializeField] private Button editButton;
        [SerializeField] private Text invitedText;
        [SerializeField] private Text errorText;
        [SerializeField] private Button retryButton;
        [SerializeField] private RectTransform popUpTransform;

        [SerializeField] private GameObject addingLayout;
        [SerializeField] private GameObject invitedLayout;
        [SerializeField] private GameObject dontInvitedInvitedLayout;

        [SerializeField] private GameObject notEnoughObject;
        /// <summary>
        /// These are server error identifiers: the first and third are compared against TypeError,
        /// and ConsistencyError against the error's Name.
        /// </summary>
        private const string Duplicate = "DUPLICATE_ERROR";
        private const string ConsistencyError = "ConsistencyError";
        private const string AnreadyInFriend = "INVALID_STATE";

        private void Awake()
        {
            foreach (var closeButton in closeButtons)
                closeButton.OnClickAsObservable().Subscribe(_ =>
                {
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
                    Close();
                }).AddTo(this);

            retryButton.OnClickAsObservable().Subscribe(_ =>
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
                SetState(State.Adding);
                // Only layout and size change; the entered code and the add button's enabled state
                // stay as they were after the last edit.
                SetWindowSize(State.Adding);
            }).AddTo(this);

            addedButton.OnClickAsObservable().Subscribe(_ => { AddFriend(); }).AddTo(this);

            codeInputField.onValueChanged.AsObservable().Subscribe(EditingText).AddTo(this);

            editButton.onClick.AsObservable().Subscribe(_ => { StartEditCode(); }).AddTo(this);
        }

        public override void Open()
        {
            SetState(State.Adding);
            SetWindowSize(State.Adding);
            // Resets to a blank entry with the add button disabled and the length hint hidden, so
            // every opening starts from the same view.
            codeInputField.text = string.Empty;
            addedButton.interactable = false;
            notEnoughObject.SetActive(false);
            base.Open();
        }

        private void AddFriend()
        {
            if (!codeInputField.text.IsNullOrEmpty())
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
                // The code is upper-cased before sending, so "ab12cd" goes out as "AB12CD".
                var code = codeInputField.text.ToUpper(); 
                Executor.Execute(new GetFriendsInvitePlayerRequest(code)).ToShowPocessView().Subscribe(SendedRequest, ex => { ShowError(ex); });
            }
        }

        private void SendedRequest(InviteResult result)
        {
            // The player's name is wrapped in a rich-text color tag and placed in the template's
            // {0} slot.
            invitedText.text = string.Format(@_.GetString("Invite to {0} send"),
                string.Format("<color=\"#FFBE27\">{0}</color>", result.Player.UserName));
            SetState(State.Invited);
            SetWindowSize(State.Invited);
        }

        private void EditingText(string code)
        {
            // The required length is taken from the player's own code in meta data, so entries are
            // checked by length only. With a 6-character code, "AB3" disables the button and shows
            // the hint, and six characters enable it and hide the hint. An empty field disables it
            // without the hint. Longer entries also show the hint.
            var length = MetaManager.Instance.MetaData.Code.Length;
            var interact = code.Length == length;
            addedButton.interactable = interact;
            notEnoughObject.SetActive(!interact && code.Length > 0);
        }

        private void ShowError(Exception ex, InviteResult result = null)
        {
            ex.Err();
            // The not-found text is set first. Each matching server error then appends its own
            // line, and because the checks are independent, more than one line can be added.
            errorText.text = string.Format(@_.GetString("Player with {0} can't be found"),
                string.Format("<color=\"#FFBE27\">{0}</color>", @_.GetString("This code").ToLower()));
            // Errors other than HttpException show just the base text.
            if (ex is HttpException)
            {
                var erroMessage = (ex as HttpException).GetErrorMessage();
                if (erroMessage != null)
                {
                    if (Duplicate.Equals(erroMessage.TypeError))
                        errorText.text += "\n" + @_.GetString("The invitation has already been sent");
                    if (AnreadyInFriend.Equals(erroMessage.TypeError))
                        errorText.text += "\n" + @_.GetString("The player is already friend");
                    if (ConsistencyError.Equals(erroMessage.Name))
                        errorText.text += "\n" + @_.GetString("The code is not correct");
                }
            }

            SetState(State.ErrorInvited);
            SetWindowSize(State.ErrorInvited);
        }

        private void StartEditCode()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
            codeInputField.Select();
        }

        private void SetState(State state)
        { 
            addingLayout.SetActive(state == State.Adding);
            invitedLayout.SetActive(state == State.Invited);
            dontInvitedInvitedLayout.SetActive(state == State.ErrorInvited);
        }

        private void SetWindowSize(State state)
        { 
            // Adding gets a height of 650, and the sent and failed states get 500; the width is
            // kept from the current sizeDelta.
            float height = state switch
                      {
                          State.Adding => 650.0f,
                          _ => 500.0f,
                      };
            Vector2 newSize = new Vector2(popUpTransform.sizeDelta.x, height);
            popUpTransform.sizeDelta = newSize;
        }
    }
}
