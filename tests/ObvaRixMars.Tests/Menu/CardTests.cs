/*
 * Tests the main menu's card screens against a player whose data lives on the server. The
 * constructor builds the navigation, the main menu and a weapon-type filter. It adds a collection
 * reflector with card and locked-card prefabs and wires both the slot row and the filter in as its
 * filters. It then waits until a card is shown for each owned card in MetaData. Helpers find shown
 * cards by item id and open a card's details through InfoClick. The tests drive buttons found
 * through Field and compare the screens with the server's player record.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel;
using ObvaRix.Mars.Scenes.Menu.Slots.Filters;
using ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The cards: the collection and its filter, a card's details and the collection level, the
    /// upgrade, and the slots the player takes into a match.
    /// </summary>
    public class CardTests : MenuTest
    {
        private readonly RootMenuNavigationBehaviour navigation;
        private readonly MainMenuBehaviour menu;
        private readonly SlotsColectionReflectorBehaviour slots;
        private readonly CardsReflectorBehaviour collection;
        private readonly WeaponTypeCardFilterBehaviourBehaviour filter;

        public CardTests()
        {
            navigation = Navigation();
            menu = MainMenu(navigation);
            slots = Field<SlotsColectionReflectorBehaviour>(menu, "slotsColection");
            filter = Create<WeaponTypeCardFilterBehaviourBehaviour>();
            // Passing the slot row and the filter as the collection's filters lets both narrow
            // which cards are shown.
            collection = Build<CardsReflectorBehaviour>(
                ("slotsPrefab", Prefab<CardBehaviour>(x => x.Set("infoSlot", Build<InfoSlotBehaviour>(x.transform)))),
                ("slotUnavailablePrefab", Prefab<NotAvalibleCardBehaviour>()),
                ("gameObjectsCardFilters", new[] {slots.gameObject, filter.gameObject}));
            // Tests start only after the collection has drawn one card for every owned card.
            Assert.True(RunUntil(() => Shown().Length == MetaManager.Instance.MetaData.Cards.Count()));
        }

        private CardBehaviour[] Shown()
        {
            return collection.GetComponentsInChildren<CardBehaviour>().ToArray();
        }

        private CardBehaviour Shown(string itemId)
        {
            // Single throws if the id is shown zero times or more than once, so a card that has
            // been filtered out fails here.
            return Shown().Single(x => x.Blueprint.Item.Id == itemId);
        }

        private CardInfoBehaviour Details(string itemId)
        {
            // Details open through the card's own InfoClick and are read back from the menu's
            // infoItemBehaviour.
            Shown(itemId).InfoClick();
            return Field<CardInfoBehaviour>(menu, "infoItemBehaviour");
        }

        [Fact]
        public void TheCollectionShowsOwnedAndLockedCardsAndFiltersThemByWeapon()
        {
            // The pistol button is built inside the filter before the filter is activated, so it
            // is in place when the filter starts.
            var pistols = Build<FilterButtonBehaviour>(filter.transform, ("weaponType", WeaponType.Pistol));
            Activate(filter);

            var locked = collection.GetComponentsInChildren<NotAvalibleCardBehaviour>();
            // Every root blueprint the player doesn't own is drawn as a locked card.
            Assert.Equal(TokenTypeExtensions.GetAllRootBlueprints().Length - Shown().Length, locked.Length);
            // 100101 sits in a slot and 100701 doesn't, so only the first shows its using state.
            Assert.True(Field<GameObject>(Shown("100101"), "usingState").activeSelf);
            Assert.False(Field<GameObject>(Shown("100701"), "usingState").activeSelf);

            pistols.Selected();

            // After pistols are selected, only 100101 remains among the owned cards and every
            // locked card left is a pistol.
            Assert.Equal("100101", Shown().Single().Blueprint.Item.Id);
            Assert.All(collection.GetComponentsInChildren<NotAvalibleCardBehaviour>(),
                x => Assert.Equal(WeaponType.Pistol, Field<BlueprintDef>(x, "currentBlueprint").Token.Type.GetWeaponType()));
        }

        [Fact]
        public void ACardShowsItsDetailsAndTheCollectionLevel()
        {
            var level = Build<PowerLevelTextBehaviour>();
            var popup = Item<PowerLevelPopupBehaviour>(navigation, ("isPopup", true));
            var info = Build<PowerInfoButtonBehaviour>(("infoPopup", popup));
            var badge = Build<CountCardReflectorBehaviour>();
            var card = Shown("100101");
            // Marking the card as new lights the count badge; opening its details must clear both
            // the flag and the badge.
            card.Blueprint.IsNew = true;
            Assert.True(RunUntil(() => badge.gameObject.activeSelf));

            var details = Details("100101");
            // The short wait lets the badge and the details update before the checks.
            Wait(0.1);

            Assert.False(card.Blueprint.IsNew);
            Assert.False(badge.gameObject.activeSelf);
            Assert.True(Field<UiNavogationItemBehaviour>(menu, "cardInfoItem").IsOpen);
            Assert.Equal(card.Blueprint.Token.Type.GetLocalizationName(), Field<Text>(details, "nameText").text);
            // The player record gives this card a progress of 3/2 and a cost of 50 soft, and the
            // upgrade button is shown.
            Assert.Equal("3/2", Field<Text>(details, "progressText").text);
            Assert.Equal("50", Field<Text>(details, "softCountText").text);
            Assert.True(Field<GameObject>(details, "upgrateButton").activeSelf);
            Assert.NotEmpty(Field<Text>(Field<SupposedProgressBarBehaviour[]>(Field<WeaponInfoStatsBehaviour>(details, "weaponInfoStats"), "propertySliders")[0], "percentText").text);
            // The collection level text ends with the level number, 1 here.
            Assert.EndsWith(" 1", Field<Text>(level, "text").text);

            Click(Field<Button>(info, "button"));
            Assert.True(popup.IsOpen);
        }

        [Fact]
        public void AnUpgradePaysSoftAndRaisesTheCard()
        {
            var details = Details("100101");
            var soft = MetaManager.Instance.MetaData.Soft;
            Assert.Equal(3, menu.SlotInformation.AllCardCount);

            Click(Field<Button>(details, "upgradeButton"));

            // The upgrade counts as done once soft has dropped by exactly 50; the server record
            // then holds the card under its next id, 100102.
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.Soft == soft - 50));
            Assert.Equal("100102", (string) Player.Card("100102")["id"]);
            Assert.Equal("2", Field<Text>(details, "levelText").text);
            Assert.Equal(2, menu.SlotInformation.Level);
            Assert.Equal(2, Shown().Single(x => x.Blueprint.Token.Type == menu.SlotInformation.Token.Type).Blueprint.Level);
            // The copies spent on the upgrade still count towards all the cards collected.
            Assert.Equal(3, menu.SlotInformation.AllCardCount);
        }

        [Fact]
        public void AFailedUpgradeCanBeTriedAgain()
        {
            var details = Details("100101");
            // Zeroing the copies on the server makes the upgrade request fail; the button must be
            // enabled again afterwards so the player can retry.
            Player.Card("100101")["count"] = 0;

            Click(Field<Button>(details, "upgradeButton"));

            Assert.True(RunUntil(() => Field<Button>(details, "upgradeButton").enabled));
        }

        [Fact]
        public void AnUpgradeWithoutEnoughSoftOffersTheShop()
        {
            // With 10 soft the 50-soft upgrade can't be paid.
            SetBalance("soft", 10);
            var details = Details("100101");

            Click(Field<Button>(details, "upgradeButton"));
            Assert.True(navigation.NeedMoreCurrencyPopupBehaviour.IsOpen);
            Click(Field<Button>(navigation.NeedMoreCurrencyPopupBehaviour, "goToShopButton"));

            // Going to the shop closes the card details and leaves the card unchanged on the
            // server.
            Assert.Null(menu.SlotInformation);
            Assert.True(Field<UiNavogationItemBehaviour>(navigation.ShopNavigationBehaviour, "shopNavigationItem").IsOpen);
            Assert.NotNull(Player.Card("100101"));
        }

        [Fact]
        public void CardsPutIntoSlotsAndTakenOutAreSavedAndRestored()
        {
            var row = Field<SlotBehaviour[]>(slots, "slots");
            Assert.True(RunUntil(() => row[0].Blueprint != null));
            // At first the row holds 100101 and 100401 in the first two slots and nothing in the
            // last two.
            Assert.Equal(new[] {"100101", "100401", null, null}, row.Select(x => x.Blueprint?.Item.Id));

            // Picks slot 2, puts 100701 into it, then takes 100101 out of slot 0.
            row[2].ClickOnSlot();
            Shown("100701").SelectClick();
            Shown("100101").DeleteClick();
            // Disabling the newly built SaveUserPreferencesBehaviour is the step after which the
            // slots are expected to be saved on the server.
            Build<SaveUserPreferencesBehaviour>().gameObject.SetActive(false);

            // The server stores an empty slot as "#", while the client reads it back as null.
            var saved = new[] {"#", "100401", "100701", "#"};
            Assert.True(RunUntil(() => Player.Data["settings"]["slot_tokens"].AsArray().Select(x => (string) x).SequenceEqual(saved)));
            // Clearing the local slot ids before the reload makes the restored row come from the
            // server's saved settings.
            PlayerPreferencesManager.Instance.PlayerPreferences.SlotsIds = new string[4];
            Await(MetaManager.Instance.InitDataAsync(AuthorizationManager.Instance.CurrentAccount));
            Assert.Equal(new[] {null, "100401", "100701", null}, row.Select(x => x.Blueprint?.Item.Id));
            Assert.True(Shown("100701").Blueprint.IsUsing);
        }
    }
}
