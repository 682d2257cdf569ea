using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Player;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.BoxOpenening;
using ObvaRix.Mars.Scenes.Menu.Boxes;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.Menu.Popups;
using ObvaRix.Mars.Scenes.Menu.Shop;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Tests.Client;
using static ObvaRix.Mars.Tests.Client.SceneFiles;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The program started up to the Menu scene as a new player, and the parts of the Menu scene
    /// that its file would hold, built as a test needs them. An error that a frame caught fails
    /// the test.
    /// </summary>
    public abstract class MenuTest : ClientTest
    {
        private readonly List<Exception> errors = new List<Exception>();

        protected MenuTest()
        {
            PlayerLoop.Error += errors.Add;
            RootScene.Build();
            Assert.True(RunUntil(() => SceneActive(WxScene.Menu)));
            var sharedUi = Object.Instantiate(Resources.FindObjectsOfTypeAll<SharedUiPresenterBehaviour>().Single());
            sharedUi.Set("scene", WxScene.Menu).Set("currentCanvasTransform", Child(null, "Canvas").transform).gameObject.SetActive(true);
            Build<MenuItemStorageBehaviour>();
            Build<MenuStylingBehaviour>();
            Build<UnityAdsBehaviour>();
        }

        /// <summary>
        /// The signed-in player as the server keeps it.
        /// </summary>
        protected GameServer.Player Player
        {
            get { return ServerStore.Players.Single(x => x.Token == AuthorizationManager.Instance.CurrentAccount.Token); }
        }

        /// <summary>
        /// Sets the player's balance on the server and loads the player again.
        /// </summary>
        protected void SetBalance(string currency, long value)
        {
            Player.Data[currency] = value;
            Await(MetaManager.Instance.InitDataAsync(AuthorizationManager.Instance.CurrentAccount));
        }

        /// <summary>
        /// The menu's navigation with its shared popups and the shop screen: a strip of sections,
        /// one a product type and one of offers, filled from the shop's data.
        /// </summary>
        protected RootMenuNavigationBehaviour Navigation()
        {
            var root = Create<RootMenuNavigationBehaviour>();
            Item<NeedMoreCurrencyPopupBehaviour>(root, ("isPopup", true));
            Item<BuyBoxPopupBehaviour>(root, ("isPopup", true));
            Item<BuyStarterPackBehaviour>(root, ("isPopup", true));
            Item<SkipPopupBehaviour>(root, ("isPopup", true));
            var shop = Item<UiNavogationItemBehaviour>(root, ("navigationItem", NavigationItems.Shop));
            var strip = Create<SetAnchorInShopLayout>();
            strip.gameObject.AddComponent<HorizontalLayoutGroup>();
            strip.transform.SetParent(shop.transform, false);
            var types = new[] {ProductType.Currency, ProductType.Inapp, ProductType.Consumable, ProductType.Chest, ProductType.Token};
            var itemPrefab = Prefab<ShopItemBehaviour>(x => x.gameObject.AddComponent<Button>().onClick.AddPersistentListener(x, "BuyItem"));
            var sections = types.Select(type => Build<SubShopBehaviour>(Child(strip.transform, type.ToString()).transform,
                ("type", new[] {type}), ("itemPrefab", itemPrefab))).ToArray();
            var offers = Build<ShopOffersBehaviour>(Child(strip.transform, "Offers").transform, ("itemPrefab", Prefab<ShopOfferItemBehaviour>()));
            var buttons = types.Append(ProductType.Actions).Select(type =>
            {
                var button = Create<ShopRadioButtonBehaviour>(("productType", type));
                button.gameObject.AddComponent<Button>();
                return Activate(button);
            }).ToArray();
            Activate(strip).Set("supShopButtons", buttons);
            Build<ShopItemsUpdaterBehaviour>(shop.transform, ("subShopBehaviours", sections), ("offersBehaviour", offers));
            Build<ShopNavigationBehaviour>(root.transform, ("shopNavigationItem", shop), ("anchorInShopLayout", strip));
            return Activate(root);
        }

        /// <summary>
        /// The menu's controller with the row of four slots that keeps its cards in the player's
        /// preferences, the collection screen with the card panel, and the messages view.
        /// </summary>
        protected MainMenuBehaviour MainMenu(RootMenuNavigationBehaviour navigation)
        {
            var slots = Create<SlotsColectionReflectorBehaviour>();
            var row = Enumerable.Range(0, 4).Select(_ => Card<SlotBehaviour>(slots.transform, ("slotsColection", slots))).ToArray();
            Activate(slots.Set("slots", row));
            Build<SlotsPlayerPreferencesBehaviour>(("slots", row));
            var screen = Item<UiNavogationItemsBehaviour>(navigation, ("navigationItem", NavigationItems.CollectionScreen));
            var cardItem = Item<UiNavogationItemBehaviour>(screen);
            var stats = Create<WeaponInfoStatsBehaviour>();
            stats.Set("propertySliders", Enumerable.Range(0, 5).Select(_ => Build<SupposedProgressBarBehaviour>(stats.transform)).ToArray());
            var cardInfo = Build<CardInfoBehaviour>(cardItem.transform, ("weaponInfoStats", Activate(stats)));
            var messages = Build<MessagesViewBehaviour>(("dotPrefab", Prefab<PageIndicatorBehaviour>(x => x.gameObject.AddComponent<Image>())));
            messages.gameObject.SetActive(false);
            return Build<MainMenuBehaviour>(("cardInfoItem", cardItem), ("slotsPanelItem", Item<UiNavogationItemBehaviour>(screen)),
                ("infoItemBehaviour", cardInfo), ("slotsColection", slots), ("messagesBehaviour", messages));
        }

        /// <summary>
        /// The screen that reveals an opened box's loot card by card, shown on each box opened.
        /// </summary>
        protected static BoxOpenedBehaviour Reveal(RootMenuNavigationBehaviour navigation)
        {
            var box = Item<BoxOpenedBehaviour>(navigation, x =>
            {
                Build<LootCardBehaviour>(x.transform);
                Build<BoxModelSelectingBehaviour>(x.transform);
            }, ("cardRewardPrefab", Prefab<CardRewardBehaviour>()));
            Field<GameObject>(box, "tapToOpenTextObject").AddComponent<Animator>();
            Field<GameObject>(box, "tapToShowNextCardTextObject").AddComponent<Animator>();
            Build<InitiatorOpeningBoxBehaviour>();
            return box;
        }

        /// <summary>
        /// A card with its info panel.
        /// </summary>
        protected static T Card<T>(Transform parent, params (string Field, object Value)[] fields) where T : CardBehaviour
        {
            var card = Create<T>(fields);
            card.Set("infoSlot", Build<InfoSlotBehaviour>(card.transform)).transform.SetParent(parent, false);
            return Activate(card);
        }

        /// <summary>
        /// A navigation item under the root, opened and closed by it; its parts are built under it
        /// before it wakes.
        /// </summary>
        protected static T Item<T>(UiNavogationItemsBehaviour root, Action<T> parts, params (string Field, object Value)[] fields) where T : UiNavogationItemBehaviour
        {
            var item = Create<T>(fields.Append(("parent", root)).ToArray());
            item.transform.SetParent(root.transform, false);
            parts?.Invoke(item);
            root.AddedChild(Activate(item));
            return item;
        }

        protected static T Item<T>(UiNavogationItemsBehaviour root, params (string Field, object Value)[] fields) where T : UiNavogationItemBehaviour
        {
            return Item<T>(root, null, fields);
        }

        /// <summary>
        /// Runs the player loop for that long, requests that are on their way included.
        /// </summary>
        protected static void Wait(double seconds)
        {
            RunUntil(() => false, seconds);
        }

        public override void Dispose()
        {
            PlayerLoop.Error -= errors.Add;
            base.Dispose();
            Assert.Empty(errors);
        }
    }
}
