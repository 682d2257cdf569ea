/*
 * Exercises the shop screen against the shop and meta managers and a player whose data the tests
 * can read and set. The shared navigation is built in the constructor, which also waits until
 * every shop item has its tile. Tests then buy through tiles and confirmation popups, checking
 * balances both on the player data and in the MetaManager. Ads and store payments are switched on
 * only inside try/finally, so a failing assertion cannot leave them on for the next test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.Customization;
using ObvaRix.Mars.Scenes.Menu.LevelUp;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.Menu.Shop;
using ObvaRix.Mars.Scenes.Menu.Shop.StarterPack;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Scenes.Menu.UserInfo;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Storage;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The shop: products for hard, chests opened card by card, the starter pack and offers, and
    /// what the store and the server refuse.
    /// </summary>
    public class ShopTests : MenuTest
    {
        private readonly RootMenuNavigationBehaviour navigation;

        public ShopTests()
        {
            // The navigation is shared by all tests in the class and built before any tile lookup.
            navigation = Navigation();
            // Tile relies on exactly one tile per product, so construction waits until the tile
            // count equals the number of shop items.
            Assert.True(RunUntil(() => Object.FindObjectsOfType<ShopItemBehaviour>().Length == ShopManager.Instance.ShopData.Items.Count()));
        }

        private static ShopItemBehaviour Tile(string productId)
        {
            // Single throws if no tile or more than one tile shows the product, which makes a
            // missing or duplicated tile fail the test.
            return Object.FindObjectsOfType<ShopItemBehaviour>().Single(x => x.CurrentItem.Product.Id == productId);
        }

        private static T Header<T>() where T : MonoBehaviour
        {
            // The Text is added between Create and Activate, so it is already present when the
            // header becomes active; the tests read their balances from it.
            var header = Create<T>();
            header.gameObject.AddComponent<Text>();
            return Activate(header);
        }

        private void BuyConfirmed(string productId)
        {
            // A hard purchase needs the ARE YOU SURE? confirmation, which this helper answers with
            // YES.
            Click(Tile(productId));
            ClickPopup("ARE YOU SURE?", "YES");
        }

        [Fact]
        public void CurrencyAndMedkitsAreBoughtForHardAndShownInTheHeader()
        {
            // Starting from 100 hard, the two purchases leave 85, so together they cost 15.
            SetBalance("hard", 100);
            var soft = Header<SoftReflectorBehaviour>().GetComponent<Text>();
            var hard = Header<HardReflectorBehaviour>().GetComponent<Text>();
            var medkits = Field<Text>(Build<MedKitButtonBehaviour>(), "medKitCountText");

            // Buying soft_1 brings soft to 1500, and medkit_1 brings aid kits to 6.
            BuyConfirmed("soft_1");
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.Soft == 1500));
            BuyConfirmed("medkit_1");
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.AidKitCount == 6));

            Assert.Equal(85, (long) Player.Data["hard"]);
            // The header texts follow the new balances through the same number formatting that
            // Strings uses.
            Assert.True(RunUntil(() => soft.text == Strings.GetFormatedNumber(1500) && hard.text == Strings.GetFormatedNumber(85)));
            Assert.Equal(Strings.GetMedkitCountFormated(6), medkits.text);
        }

        [Fact]
        public void AChestIsBoughtAndOpenedCardByCardAndAnAdGivesOneMore()
        {
            // The chest costs 30 hard: 100 before and 70 after.
            SetBalance("hard", 100);
            var box = Reveal(navigation);

            Click(Tile("chest_1"));
            // Clicking the chest tile opens the buy-box popup, and its goToShopButton completes
            // the purchase.
            Click(Field<Button>(navigation.BuyBoxPopupBehaviour, "goToShopButton"));

            Assert.True(RunUntil(() => box.IsOpen));
            Assert.Equal(70, (long) Player.Data["hard"]);
            // The opened chest already lays out at least one card.
            Assert.NotEqual(0, Field<Transform>(box, "contentLayout").childCount);
            Click(Field<Button>(box, "showNextCardButton"));
            var skip = Field<Button>(box, "skipAllButton");
            // The skip-all button is usable only once it is visible and the box reports isReady.
            Assert.True(RunUntil(() => skip.gameObject.activeSelf && Field<bool>(box, "isReady")));
            Click(skip);
            Assert.True(RunUntil(() => Field<bool>(box, "isShowAll")));
            // After all cards are shown, the ads button layout is hidden.
            Assert.False(Field<GameObject>(box, "adsButtonLayout").activeSelf);

            // The card total is taken before the ad, so exactly one extra card can be checked
            // afterwards.
            var cards = MetaManager.Instance.MetaData.Cards.Sum(x => x.AllCardCount);
            // Ads are made ready only for the ad step and reset in finally even if the wait fails.
            Advertisement.SetReady(true);
            try
            {
                Click(Field<Button>(box, "showAdButton"));
                Assert.True(RunUntil(() => Field<Transform>(box, "adsContentLayout").childCount == 1));
            }
            finally
            {
                Advertisement.SetReady(false);
            }
            // The ad adds exactly one card to the player's collection.
            Assert.Equal(cards + 1, MetaManager.Instance.MetaData.Cards.Sum(x => x.AllCardCount));
        }

        [Fact]
        public void WithoutEnoughHardTheShopOffersHardInstead()
        {
            // One hard is too little for either the medkit or the chest.
            SetBalance("hard", 1);

            Click(Tile("medkit_1"));
            // A hard purchase without enough hard opens the need-more-currency popup instead of
            // buying.
            Assert.True(navigation.NeedMoreCurrencyPopupBehaviour.IsOpen);
            Click(Field<Button[]>(navigation.NeedMoreCurrencyPopupBehaviour, "closePopupButtons")[0]);
            Click(Tile("chest_1"));
            Click(Field<Button>(navigation.BuyBoxPopupBehaviour, "goToShopButton"));
            // From the chest path, the popup's goToShopButton leads to the shop navigation item.
            Click(Field<Button>(navigation.NeedMoreCurrencyPopupBehaviour, "goToShopButton"));

            Assert.True(Field<UiNavogationItemBehaviour>(navigation.ShopNavigationBehaviour, "shopNavigationItem").IsOpen);
            Wait(0.5);
            // Nothing was charged or granted: hard stays 1 and aid kits stay at 3.
            Assert.Equal(1, (long) Player.Data["hard"]);
            Assert.Equal(3, MetaManager.Instance.MetaData.AidKitCount);
        }

        [Fact]
        public void AnInAppPurchaseIsRefusedByTheStoreAndAnUnverifiedReceiptByTheServer()
        {
            // While the store does not accept payments, an in-app purchase fails without a SERVER
            // ERROR popup.
            Click(Tile("hard_1"));
            Wait(0.5);
            Assert.Null(OpenPopup("SERVER ERROR"));

            // Once the store accepts payments, the receipt reaches the server, which refuses it
            // and shows SERVER ERROR. The flag is reset in finally.
            StoreController.Instance.PaymentsAccepted = true;
            try
            {
                Click(Tile("hard_1"));
                Assert.True(RunUntil(() => OpenPopup("SERVER ERROR") != null));
            }
            finally
            {
                StoreController.Instance.PaymentsAccepted = false;
            }
            // Hard stays at its starting 20, so neither attempt granted anything.
            Assert.Equal(20, MetaManager.Instance.MetaData.Hard);
        }

        [Fact]
        public void TheStarterPackShowsOnceAndIsPaidInTheStore()
        {
            // The first menu view needs a level-up initiator, and the starter pack popup needs its
            // own navigation item, mannequin and timer. All are built before the manager that
            // shows the popup.
            var first = Item<FirstMenuViewNavigationBehaviour>(navigation, ("levelUpInitiator", Build<InitiatorLevelUpBehaviour>()));
            var popup = Build<StarterPackPopupBehaviour>(("navigationItem", Item<UiNavogationItemBehaviour>(navigation, ("isPopup", true))),
                ("manikinBehaviour", Build<ManikinCustomizationManagerBehaviour>()), ("timerBehaviour", Build<TimerBehaviour>()));
            Build<StarterPackManagerBehaviour>(("starterPackPopupBehaviour", popup), ("firstMenuView", first));
            var item = Field<UiNavogationItemBehaviour>(popup, "navigationItem");
            var button = Build<StarterPackButtonBehaviour>();

            // The starter pack popup opens by itself, and both it and the button show the
            // crossed-out price for real money at 3.
            Assert.True(RunUntil(() => item.IsOpen));
            Assert.Equal(Currency.Real.GetPriceLabel(3), Field<Text[]>(popup, "pricesWithOutSale")[0].text);
            Assert.Equal(Currency.Real.GetPriceLabel(3), Field<Text[]>(button, "pricesWithOutSale")[0].text);
            // Clicking buy closes the popup and records that the starter pack was shown.
            Click(Field<Button[]>(popup, "buyButtons")[0]);

            Assert.False(item.IsOpen);
            Assert.True(PrefsStorage.Instance.DidShowStarterPack);
            Wait(0.5);
            // Hard is still 20, so the click grants nothing by itself.
            Assert.Equal(20, (long) Player.Data["hard"]);

            // The same pack also appears as a shop offer named starterPack1, and its buy button
            // opens the starter-pack purchase view.
            var offer = Object.FindObjectsOfType<ShopOfferItemBehaviour>().Single(x => x.CurrentItem.Name == "starterPack1");
            Click(Field<Button>(offer, "buyButton"));
            Assert.True(navigation.BuyStarterPackBehaviour.IsOpen);
        }

        [Fact]
        public void AnOfferForHardGrantsItsItems()
        {
            SetBalance("hard", 100);
            // Offers arrive later than the items, so the test waits until they exist before
            // looking one up.
            Assert.True(RunUntil(() => ShopManager.Instance.ShopData.Offers != null));

            // The offer is bought through the ShopManager directly, with no tile or confirmation
            // popup.
            ShopManager.Instance.BuyItem(ShopManager.Instance.ShopData.Offers.Single(x => x.Name == "medkitPack"));

            // medkitPack adds 5 aid kits to the 3 the player starts with and 500 soft to 500, and
            // costs 12 hard.
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.AidKitCount == 3 + 5));
            Assert.Equal(500 + 500, MetaManager.Instance.MetaData.Soft);
            Assert.Equal(100 - 12, MetaManager.Instance.MetaData.Hard);
        }
    }
}
