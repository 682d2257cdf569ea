using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;
namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    using System;

    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;

    using ObvaRix.Mars.Models.Friends;
    using ObvaRix.Mars.Models.Friends.PartyModel;
    using ObvaRix.Mars.Models.Meta;
    using ObvaRix.Mars.Navigation;
    using ObvaRix.Mars.Net.Http;
    using ObvaRix.Mars.Net.Http.Requests.Friends;
    using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
    using ObvaRix.Mars.Scenes.Menu.Friends.Scroll;
    using ObvaRix.Mars.Scenes.Menu.Messages;
    using ObvaRix.Mars.Scenes.SharedElements;
    using ObvaRix.Mars.Scenes.SharedElements.Popups;
    using ObvaRix.Mars.Scenes.SharedElements.Sounds;
    using ObvaRix.Mars.Settings;
    using ObvaRix.Mars.Util;


    /// <summary>
    /// A scroll cell that shows one row of the friends screen: a friend, a sent invitation or a
    /// received invitation, chosen by which field of FriendCellData is set.
    /// </summary>
    public class FriendCellBehaviour : MonoBehaviour, IScrollCell<FriendCellData>
    {
        [SerializeField] private Color onlineColor;
        [SerializeField] private Color offlineColor;
        [SerializeField] private Color standartIconColor;
        [SerializeField] private Color newIconColor;
        [SerializeField] private Image onlineIcon;
        [SerializeField] private Text nameText;
        [SerializeField] private Text levelText;
        [SerializeField] private Text ratingText;
        [SerializeField] private Button addButton;
        [SerializeField] private Button removeButton;
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button declineButton;
        [SerializeField] private Button uninviteButton;
        [SerializeField] private GameObject[] friendObjects;
        [SerializeField] private GameObject[] sentInviteObjects;
        [SerializeField] private GameObject[] gotInvateObjects;
        [SerializeField] private RectTransform rectTransform;

        private FriendCellData cellData;

        public RectTransform RectTransform => rectTransform;

        /// <summary>
        /// Reset runs in the editor when the component is added or reset, so the serialized rect
        /// transform is filled without manual wiring.
        /// </summary>
        private void Reset()
        {
            this.rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Subscriptions are tied to this component with AddTo, so they end when the cell is
        /// destroyed and are made once even if the cell is reused for other data.
        /// </summary>
        void Awake()
        {
            addButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    AddToParty();
                }).AddTo(this);

            removeButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    DeleteFriend();
                }).AddTo(this);

            // Cancelling a sent invitation shares DeleteFriend, which picks the friend or
            // sent-invitation branch from the current cell data.
            uninviteButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    DeleteFriend();
                }).AddTo(this);

            acceptButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    AcceptInvate();
                }).AddTo(this);

            declineButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    DeclineInvate();
                }).AddTo(this);
        }

        void DeclineInvate()
        {
            // A click can arrive before UpdateValue has run, or on a row that holds no received
            // invitation; then nothing is sent.
            if (cellData == null || cellData.GetInvate == null) return;

            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

            new GetFriendsUnconfirmRequest(cellData.GetInvate.Id)
                .Execute()
                .ToShowPocessView(WxScene.Menu)
                .Subscribe(x =>
                {
                    // The local list is changed only after the server call succeeds; on error the
                    // row stays and the error is only logged.
                    FriendMonitorBehaviour.FriendsData.UpdateDeclineInvate(cellData.GetInvate);
                    MessageControllerBehaviour.Instance.ShowDevelopMessage($"Unconfirm {x.Invite.SenderId}");
                }, ex => WxLogger.Err(ex));
        }

        void AcceptInvate()
        {
            // Same guard as declining: only rows built from a received invitation can be accepted.
            if (cellData == null || cellData.GetInvate == null) return;

            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

            new GetFriendsСonfirmRequest(cellData.GetInvate.Id)
                .Execute(true)
                .ToShowPocessView(WxScene.Menu)
                .Subscribe(x =>
                {
                    FriendMonitorBehaviour.FriendsData.UpdateConfirmInvate(cellData.GetInvate);
                    MessageControllerBehaviour.Instance.ShowDevelopMessage($"Confirm {x.Invite.SenderId}");
                }, ex => WxLogger.Err(ex));
        }

        /// <summary>
        /// A null data leaves the cell showing its previous row. The three blocks run in order, so
        /// if more than one field were set, the last one would decide the texts and which object
        /// group is visible.
        /// </summary>
        public void UpdateValue(FriendCellData data)
        {
            if (data == null) return;

            this.cellData = data;

            if (data.Friend != null)
            {
                var metaData = data.Friend;
                nameText.text = metaData.UserName;
                levelText.text = Strings.GetFormatedNumber(metaData.Level);
                ratingText.text = Strings.GetFormatedNumber(metaData.RatingPoints);
                onlineIcon.color = metaData.IsOnline ? onlineColor : offlineColor;
                // Party invites are offered only to online friends; the button state is set here
                // and not in the invitation branches.
                addButton.interactable = metaData.IsOnline;
                SetVisibleObjects(gotInvateObjects, false);
                SetVisibleObjects(sentInviteObjects, false);
                SetVisibleObjects(friendObjects, true);
            }

            if (data.SendInvate != null)
            {
                var friend = data.SendInvate;
                nameText.text = friend.Recipient.UserName;
                levelText.text = Strings.GetFormatedNumber(friend.Recipient.Level);
                ratingText.text = Strings.GetFormatedNumber(friend.Recipient.RatingPoints);
                onlineIcon.color = friend.Recipient.IsOnline ? onlineColor : offlineColor;
                // Each branch hides the other two groups before showing its own, because a reused
                // cell may still show objects from its previous row.
                SetVisibleObjects(friendObjects, false);
                SetVisibleObjects(gotInvateObjects, false);
                SetVisibleObjects(sentInviteObjects, true);
            }

            if (data.GetInvate != null)
            {
                var friend = data.GetInvate;
                nameText.text = friend.Sender.UserName;
                levelText.text = Strings.GetFormatedNumber(friend.Sender.Level);
                ratingText.text = Strings.GetFormatedNumber(friend.Sender.RatingPoints);
                onlineIcon.color = friend.Sender.IsOnline ? onlineColor : offlineColor;
                SetVisibleObjects(friendObjects, false);
                SetVisibleObjects(sentInviteObjects, false);
                SetVisibleObjects(gotInvateObjects, true);
            }
        }

        /// <summary>
        /// Every element of the array must be assigned; a null entry throws on SetActive.
        /// </summary>
        void SetVisibleObjects(GameObject[] objects, bool isVisible)
        {
            foreach (var obj in objects)
            {
                obj.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Reads cellData when the click happens, so a cell reused for another row acts on its
        /// current data. Rows without a friend only play the click sound.
        /// </summary>
        void AddToParty()
        {
            if (cellData == null) return;

            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

            if (cellData.Friend != null)
            {
                MessageControllerBehaviour.Instance.ShowDevelopMessage($"AddToParty {cellData.Friend.UserName}");

                new GetPartyInvitesOfferRequest(cellData.Friend.PlayerId)
                    .Execute(true)
                    .ToShowPocessView(WxScene.Menu)
                    .Subscribe(x =>
                    {
                        // The callback reads cellData again when the response arrives; if the cell
                        // was reused meanwhile, the current friend is passed rather than the one
                        // clicked.
                        FriendMonitorBehaviour.Instance.WatingForGroup(x.Invite, cellData.Friend);
                    }, ex => WxLogger.Err(ex));
            }
        }

        /// <summary>
        /// Handles both friend removal and cancelling a sent invitation; each asks for confirmation
        /// in a popup before any request is sent.
        /// </summary>
        void DeleteFriend()
        {
            if (cellData == null) return;

            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

            if (cellData.Friend != null)
            {
                MessageControllerBehaviour.Instance.ShowDevelopMessage($"DeleteFriend {cellData.Friend.UserName}");

                new RxSharedUIPresenter.MakeSurePopupObservable(WxScene.Menu,
                    popup =>
                    {
                        popup.BodyText = $"{@_.GetString("Really want to remove a player")} {cellData.Friend.UserName} {@_.GetString("from friends?")}";
                        popup.TitleText = @_.GetString("Remove friend").ToUpper();
                        popup.InitButtons(new[]
                        {
                            @_.GetString("Yes").ToUpper(),
                            @_.GetString("No").ToUpper(),
                        });
                        popup.CloseOnAnyButton = true;
                    }, @_.GetString("Yes").ToUpper())
                    .Subscribe(yesButton =>
                    {
                        // The click sound plays for either answer here, while the sent-invitation
                        // branch plays it only on "Yes".
                        SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

                        if (yesButton)
                        {
                            new DeleteFriendRequest(cellData.Friend.PlayerId)
                                .Execute(true)
                                .ToShowPocessView(WxScene.Menu)
                                .Subscribe(x =>
                                {
                                    FriendMonitorBehaviour.FriendsData.UpdateValue(x);

                                }, ex => WxLogger.Err(ex));
                        }
                    });
            }

            if (cellData.SendInvate != null)
            {
                MessageControllerBehaviour.Instance.ShowDevelopMessage($"Cancel invite {cellData.SendInvate.Recipient.UserName}");

                new RxSharedUIPresenter.MakeSurePopupObservable(WxScene.Menu,
                    popup =>
                    {
                        popup.BodyText = $"{@_.GetString("Do you really want to cancel invitation for player")} " +
                                         $"{cellData.SendInvate.Recipient.UserName}?";
                        popup.TitleText = @_.GetString("Cancel invitation").ToUpper();
                        popup.InitButtons(new[]
                        {
                            @_.GetString("Yes").ToUpper(),
                            @_.GetString("No").ToUpper(),
                        });
                        popup.CloseOnAnyButton = true;
                    }, @_.GetString("Yes").ToUpper())
                    .Subscribe(yesButton =>
                    {
                        if (yesButton)
                        {
                            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

                            new DeleteFriendsInviteRequest(cellData.SendInvate.Id)
                                .Execute(true)
                                .ToShowPocessView(WxScene.Menu)
                                .Subscribe(x =>
                                {
                                    // The invitation object is marked canceled before the shared
                                    // data is updated, so listeners see it already canceled.
                                    cellData.SendInvate.Canceled();
                                    FriendMonitorBehaviour.FriendsData.UpdateDeleteInvate(x);
                                }, ex => WxLogger.Err(ex));
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Exactly one of the three fields is meant to be set; the constructor does not enforce this.
    /// </summary>
    public class FriendCellData
    {
        public readonly PlayerMetaDataDef Friend;
        public readonly Invite SendInvate;
        public readonly Invite GetInvate;

        public FriendCellData(PlayerMetaDataDef friend = null, Invite sendInvate = null, Invite getInvate = null)
        {
            this.Friend = friend;
            this.SendInvate = sendInvate;
            this.GetInvate = getInvate;
        }
    }
}
