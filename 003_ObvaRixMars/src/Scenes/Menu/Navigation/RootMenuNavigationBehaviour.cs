/*
 * Runs the top-level menu navigation. Awake publishes a static Instance, wires each menu button
 * either to a navigation item or to the shop with a product filter, and opens the first menu view.
 * Whenever the navigation tree reports a change, back button visibility is recomputed and a click
 * sound plays. A back press first clears any shown slot information before falling back to base
 * navigation. Shop requests from other code pass through a confirmation popup before the shop
 * opens.
 */
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;
namespace ObvaRix.Mars.Scenes.Menu.Navigation
{
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using UniRx;
    using ObvaRix.Mars.Models.Shop;
    using ObvaRix.Mars.Navigation;
    using ObvaRix.Mars.Navigation.UINavigation;
    using ObvaRix.Mars.Scenes.Menu.Boxes;
    using ObvaRix.Mars.Scenes.Menu.Popups;
    using ObvaRix.Mars.Scenes.Menu.Shop;
    using ObvaRix.Mars.Scenes.Menu.Tutorial;
    using ObvaRix.Mars.Scenes.SharedElements;
    using ObvaRix.Mars.Scenes.SharedElements.Popups;
    using ObvaRix.Mars.Scenes.SharedElements.Sounds;
    using ObvaRix.Mars.Settings;
    using ObvaRix.Mars.Util;

    public class RootMenuNavigationBehaviour : UiNavogationItemsBehaviour
    {
        [Header("Buttons")]
        [SerializeField]
        private Button backButton;

        [SerializeField]
        private Button shopButton;

        [SerializeField]
        private Button collectionButton;

        [SerializeField]
        private Button profileButton;

        [SerializeField]
        private Button addSoftButton;

        [SerializeField]
        private Button addHardButton;

        [SerializeField]
        private Button leaderboardButton;

        [SerializeField]
        private Button settingsButton;

        [SerializeField]
        private Button customizeButton;

        [SerializeField]
        private Button friendButton;

        [SerializeField]
        private Button addFriendButton;

        [SerializeField]
        private Button openTutorialButton;

        [Header("Views")]
        [SerializeField]
        private GameObject backButtonObject;

        [Header("Navigation Item")]
        [SerializeField]
        private UiNavogationItemBehaviour collectionItem;

        [SerializeField]
        private UiNavogationItemBehaviour profileItem;

        [SerializeField]
        private UiNavogationItemBehaviour settingsItem;

        [SerializeField]
        private UiNavogationItemBehaviour leaderboardItem;

        [SerializeField]
        private UiNavogationItemBehaviour customizeItem;

        [SerializeField]
        private UiNavogationItemBehaviour friendsItem;

        [SerializeField]
        private UiNavogationItemBehaviour addFriendItem;

        [SerializeField]
        private TutorialNavigationBehaviour tutorialNavigationBehaviour;

        [Header("Custom Items")]
        [SerializeField]
        private ShopNavigationBehaviour shopNavigationBehaviour;

        [SerializeField]
        private NeedMoreCurrencyPopupBehaviour needMoreCurrencyPopupBehaviour;

        [SerializeField]
        private BuyBoxPopupBehaviour buyBoxPopupBehaviour;

        [SerializeField]
        private BuyStarterPackBehaviour buyStarterPackBehaviour;

        [SerializeField]
        private SkipPopupBehaviour skipPopupBehaviour;

        /// <summary>
        /// This stays false until the first back button update, so opening the first view plays no
        /// click sound.
        /// </summary>
        private bool initedNavigation;

        public static RootMenuNavigationBehaviour Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// These read-only accessors expose the serialized popup and navigation references to other
        /// code through Instance.
        /// </summary>
        public BuyStarterPackBehaviour BuyStarterPackBehaviour { get { return this.buyStarterPackBehaviour; } }

        public BuyBoxPopupBehaviour BuyBoxPopupBehaviour { get { return this.buyBoxPopupBehaviour; } }

        public NeedMoreCurrencyPopupBehaviour NeedMoreCurrencyPopupBehaviour { get { return this.needMoreCurrencyPopupBehaviour; } }

        public ShopNavigationBehaviour ShopNavigationBehaviour { get { return this.shopNavigationBehaviour; } }

        public SkipPopupBehaviour SkipPopupBehaviour { get { return this.skipPopupBehaviour; } }

        public UiNavogationItemBehaviour FriendsItem { get { return this.friendsItem; } }

        public TutorialNavigationBehaviour TutorialBehaviour { get { return this.tutorialNavigationBehaviour; } }

        /// <summary>
        /// The order matters: the tree subscription is set up before InitAllChild and OpenFirsView,
        /// so any change raised while the first view opens already updates the back button.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            this.CheckAllReferences();
            this.SetHandlingButtons();

            Observable.FromEvent(x => UpdatedNavigationTree += x, x => UpdatedNavigationTree -= x).Subscribe(
                x =>
                {
                    this.UpdatedVisibleBackButton();
                },
                ex => WxLogger.Err(ex)).AddTo(this);

            this.InitAllChild();
            this.OpenFirsView();
        }

        /// <summary>
        /// Runs only in the editor. Reading name from an unassigned serialized reference throws, so
        /// the discarded IsNullOrEmpty results only force that access at startup rather than at the
        /// first click.
        /// </summary>
        private void CheckAllReferences()
        {
            if (!RichUnity.IsAnyEditor())
            {
                return;
            }

            // buttons
            this.addFriendButton.name.IsNullOrEmpty();
            this.friendButton.name.IsNullOrEmpty();
            this.backButton.name.IsNullOrEmpty();
            this.shopButton.name.IsNullOrEmpty();
            this.collectionButton.name.IsNullOrEmpty();
            this.profileButton.name.IsNullOrEmpty();
            this.addSoftButton.name.IsNullOrEmpty();
            this.addHardButton.name.IsNullOrEmpty();
            this.leaderboardButton.name.IsNullOrEmpty();
            this.settingsButton.name.IsNullOrEmpty();
            this.customizeButton.name.IsNullOrEmpty();

            // views
            this.backButtonObject.name.IsNullOrEmpty();

            this.collectionItem.name.IsNullOrEmpty();
            this.profileItem.name.IsNullOrEmpty();
            this.settingsItem.name.IsNullOrEmpty();
            this.leaderboardItem.name.IsNullOrEmpty();
            this.customizeItem.name.IsNullOrEmpty();

            this.shopNavigationBehaviour.name.IsNullOrEmpty();
            this.needMoreCurrencyPopupBehaviour.name.IsNullOrEmpty();
            this.buyBoxPopupBehaviour.name.IsNullOrEmpty();
            this.buyStarterPackBehaviour.name.IsNullOrEmpty();
            this.skipPopupBehaviour.name.IsNullOrEmpty();
            this.tutorialNavigationBehaviour.name.IsNullOrEmpty();
        }

        /// <summary>
        /// The three shop entries differ only by product filter: None for the general shop button,
        /// Currency for the soft currency button and Inapp for the hard currency button. The back
        /// button goes through the overridden NavigateBack.
        /// </summary>
        private void SetHandlingButtons()
        {
            this.shopButton.OnClickAsObservable().Subscribe(_ => this.shopNavigationBehaviour.NavigateTo(ProductType.None)).AddTo(this);
            this.addSoftButton.OnClickAsObservable().Subscribe(_ => this.shopNavigationBehaviour.NavigateTo(ProductType.Currency)).AddTo(this);
            this.addHardButton.OnClickAsObservable().Subscribe(_ => this.shopNavigationBehaviour.NavigateTo(ProductType.Inapp)).AddTo(this);

            this.collectionButton.OnClickAsObservable().Subscribe(_ => this.collectionItem.Open()).AddTo(this);
            this.profileButton.OnClickAsObservable().Subscribe(_ => this.profileItem.Open()).AddTo(this);
            this.settingsButton.OnClickAsObservable().Subscribe(_ => this.settingsItem.Open()).AddTo(this);
            this.leaderboardButton.OnClickAsObservable().Subscribe(_ => this.leaderboardItem.Open()).AddTo(this);
            this.customizeButton.OnClickAsObservable().Subscribe(_ => this.customizeItem.Open()).AddTo(this);
            this.backButton.OnClickAsObservable().Subscribe(_ => this.NavigateBack()).AddTo(this);

            this.friendButton.OnClickAsObservable().Subscribe(_ => this.friendsItem.Open()).AddTo(this);
            this.addFriendButton.OnClickAsObservable().Subscribe(_ => this.addFriendItem.Open()).AddTo(this);

            this.openTutorialButton.OnClickAsObservable().Subscribe(_ => this.tutorialNavigationBehaviour.Open()).AddTo(this);
        }

        /// <summary>
        /// The deepest open item can hide the back button outright. Otherwise the button is hidden
        /// only while the top-level current item is the first menu view; for example, with
        /// collection open and a deep item that does not hide it, the button shows.
        /// </summary>
        private void UpdatedVisibleBackButton()
        {
            UiNavogationItemBehaviour currentDeepItem = this.DeepCurrentItem;
            if (currentDeepItem != null && currentDeepItem.HideBackButton)
            {
                this.backButtonObject.SetActive(false);
            }
            else
            {
                this.backButtonObject.SetActive(!(this.CurrentItem is FirstMenuViewNavigationBehaviour));
            }

            // No sound plays on the first call, and none plays when the deepest item is the
            // skip-box-time popup.
            if (this.initedNavigation)
            {
                if (currentDeepItem == null || currentDeepItem.NavigationItem != NavigationItems.SkipBoxTimePopup)
                {
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                }
            }

            // This is set after the check, so only the very first update is silent.
            this.initedNavigation = true;
        }

        private void OpenFirsView()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so the first view is found even
            // while its GameObject is disabled. Only the first match is opened.
            FirstMenuViewNavigationBehaviour firstMenuView = (Resources.FindObjectsOfTypeAll<FirstMenuViewNavigationBehaviour>()).FirstOrDefault();
            if (firstMenuView != null)
            {
                firstMenuView.Open();
            }

            // This is called explicitly so the back button state is set even if opening raised no
            // tree update.
            this.UpdatedVisibleBackButton();
        }

        /// <summary>
        /// While slot information is shown, a back press only clears it and leaves navigation
        /// unchanged; a second press then navigates back.
        /// </summary>
        public override void NavigateBack()
        {
            if (MainMenuBehaviour.Instance.SlotInformation != null)
            {
                MainMenuBehaviour.Instance.SlotInformation = null;
                return;
            }

            base.NavigateBack();
        }

        /// <summary>
        /// Inapp and Currency use the need-more-currency popup and navigate only when it emits
        /// true. Every other type uses the shared confirmation popup with an optional custom title
        /// and body. Both paths clear slot information after opening the shop.
        /// </summary>
        public void NavigateToShopViaPopup(ProductType type, string popupTitle = null, string popupBody = null)
        {
            if (type == ProductType.Inapp || type == ProductType.Currency)
            {
                this.NeedMoreCurrencyPopupBehaviour.GoToShop(type)
                    .Where(x => x).Subscribe(
                    x =>
                    {
                        this.shopNavigationBehaviour.NavigateTo(type);
                        MainMenuBehaviour.Instance.SlotInformation = null;
                    },
                    ex => WxLogger.Err(ex));

                return;
            }

            // A null title or body falls back to the default localised text. The uppercased Sure
            // label is passed with the action that opens the shop filtered by type, and the last
            // argument is null.
            RxSharedUIPresenter.PopupObservable.MakeSure(
                WxScene.Menu,
                popup =>
                {
                    popup.TitleText = popupTitle ?? _.GetString("Go to shop?").ToUpper();
                    popup.BodyText = popupBody ?? _.GetString("Do you want to go to shop");
                    popup.InitButtons(_.GetString("Sure"), _.GetString("No thanks").ToUpper());
                },
                _.GetString("Sure").ToUpper(),
                () =>
                {
                    this.shopNavigationBehaviour.NavigateTo(type);

                    // this should be common for all shop navigations.
                    MainMenuBehaviour.Instance.SlotInformation = null;
                },
                null);
        }
    }
}
