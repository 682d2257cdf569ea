/*
 * Drives the menu's four box slots against the player record on the server. The constructor builds
 * the slots with positions 0 to 3, each with its own timer. PlaceBox adds a bronze box to the
 * server player, optionally sets its unlock time, then reloads the meta data so the slots redraw.
 * The tests then tap slots through the private tapButton and read layout visibility through Field.
 * They check the server player's boxes, unlock times and balances as well as the client's
 * MetaData.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.BoxOpenening;
using ObvaRix.Mars.Scenes.Menu.Boxes;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Settings.Meta;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The menu's box slots: a box is unlocked, its time skipped for hard or an ad, and opened; the
    /// victory points spawn the next one.
    /// </summary>
    public class BoxTests : MenuTest
    {
        private readonly RootMenuNavigationBehaviour navigation;
        private readonly BoxSlotBehaviour[] slots;

        public BoxTests()
        {
            navigation = Navigation();
            // Each slot gets its index through the position field, so the first box lands in slot
            // 0 and slot 1 stays empty until a second box arrives.
            slots = Enumerable.Range(0, 4).Select(i => Build<BoxSlotBehaviour>(("position", i), ("timerBehaviour", Build<TimerBehaviour>()))).ToArray();
        }

        private SkipPopupBehaviour Skip
        {
            get { return navigation.SkipPopupBehaviour; }
        }

        /// <summary>
        /// A bronze box (60 s to open) in the first slot of the player on the server, unlocking
        /// for that long if given; the client loads the player again.
        /// </summary>
        private void PlaceBox(double? secondsLeft = null)
        {
            Player.AddBox("bronze");
            if (secondsLeft != null)
            {
                // The key is the id of the first box on the server player, so PlaceBox expects no
                // box there beforehand; 0 seconds gives an already unlocked box and 60 gives one
                // still unlocking.
                Player.UnlockAt[(string) Player.Boxes[0]["id"]] = DateTime.UtcNow.AddSeconds(secondsLeft.Value);
            }
            // Without this reload the client keeps showing the state from before the box was
            // added.
            Await(MetaManager.Instance.InitDataAsync(AuthorizationManager.Instance.CurrentAccount));
        }

        private static void Tap(BoxSlotBehaviour slot)
        {
            Click(Field<Button>(slot, "tapButton"));
        }

        private static bool Shows(BoxSlotBehaviour slot, string layout)
        {
            return Field<GameObject>(slot, layout).activeSelf;
        }

        [Fact]
        public void ATapUnlocksALockedBoxAndShowsItsTimeLeftAndAnEmptySlotDoesNothing()
        {
            PlaceBox();
            Assert.True(Shows(slots[0], "lockedLayout"));
            Assert.False(Shows(slots[1], "boxLayout"));

            // Tapping the empty slot 1 right after must open no skip popup and add no second
            // unlock time.
            Tap(slots[0]);
            Tap(slots[1]);

            var timer = Field<TimerBehaviour>(slots[0], "timerBehaviour");
            Assert.True(RunUntil(() => timer.gameObject.activeSelf));
            // A 60 s box shows 00:00:59 once the timer has ticked below the full minute.
            Assert.Equal("00:00:59", Field<Text>(timer, "timerText").text);
            Assert.False(Shows(slots[0], "lockedLayout"));
            // Only the tapped box gets an unlock time.
            Assert.Single(Player.UnlockAt);
            Assert.False(Skip.IsOpen);
        }

        [Fact]
        public void AnUnlockedBoxOpensWithTheRevealOfItsLoot()
        {
            var reveal = Reveal(navigation);
            PlaceBox(0);
            Assert.True(Shows(slots[0], "unlockedLayout"));

            Tap(slots[0]);

            Assert.True(RunUntil(() => reveal.IsOpen));
            Assert.NotEqual(0, Field<Transform>(reveal, "contentLayout").childCount);
            Assert.Empty(Player.Boxes);
            Assert.False(Shows(slots[0], "boxLayout"));

            // The soft comes first; the card after it shows as a card, with its rarity.
            var card = reveal.GetComponentInChildren<LootCardBehaviour>(true);
            // Two clicks, each followed by a 1.2 s wait, step past the soft reveal to the first
            // card and give each step time to finish.
            for (var i = 0; i < 2; i++)
            {
                Click(Field<Button>(reveal, "showNextCardButton"));
                Wait(1.2);
            }
            Assert.True(Field<GameObject[]>(card, "viewsForCard")[0].activeSelf);
            Assert.NotEmpty(Field<Text>(card, "bottomText").text);
        }

        [Fact]
        public void AnUnlockingBoxIsSkippedForHard()
        {
            PlaceBox(60);
            Tap(slots[0]);
            Assert.True(Skip.IsOpen);
            // With 60 s left, the skip costs 1 hard.
            Assert.True(RunUntil(() => Field<Text>(Skip, "costText").text == "1"));

            Click(Field<Button>(Skip, "hardButton"));

            Assert.False(Skip.IsOpen);
            Assert.True(RunUntil(() => Shows(slots[0], "unlockedLayout")));
            // Paying 1 hard leaves 19; the ad test below keeps 20, so the balance starts at 20.
            Assert.Equal(19, MetaManager.Instance.MetaData.Hard);
        }

        [Fact]
        public void AnAdTakesItsTimeOffAnUnlockingBox()
        {
            PlaceBox(20);
            // The ad is marked ready only for the taps and is reset in finally, so a failing click
            // doesn't leave it ready for later tests.
            Advertisement.SetReady(true);
            try
            {
                Tap(slots[0]);
                Click(Field<Button>(Skip, "adButton"));
            }
            finally
            {
                Advertisement.SetReady(false);
            }

            Assert.True(RunUntil(() => Shows(slots[0], "unlockedLayout")));
            // The ad route takes the time off without spending hard.
            Assert.Equal(20, MetaManager.Instance.MetaData.Hard);
        }

        [Fact]
        public void WithoutHardNorAReadyAdTheSkipOffersTheShopAndNoAd()
        {
            PlaceBox(60);
            // With no hard the skip still shows a cost of 1, but the hard button leads to the
            // currency popup instead.
            SetBalance("hard", 0);
            Tap(slots[0]);
            Assert.False(Field<Button>(Skip, "adButton").gameObject.activeSelf);
            Assert.True(RunUntil(() => Field<Text>(Skip, "costText").text == "1"));

            Click(Field<Button>(Skip, "hardButton"));

            Assert.True(navigation.NeedMoreCurrencyPopupBehaviour.IsOpen);
            Assert.False(Skip.IsOpen);
            // The unlock time is still in the future, so nothing was skipped.
            Assert.True(Player.UnlockAt.Values.Single() > DateTime.UtcNow);
        }

        [Fact]
        public void VictoryPointsThatReachTheSettingSpawnTheNextBoxInTheFirstFreeSlot()
        {
            PlaceBox();
            // At 12 points a second box appears in slot 1 and 2 points remain, so reaching the
            // setting here costs 10 points.
            SetBalance("points", 12);

            Assert.True(RunUntil(() => Shows(slots[1], "boxLayout")));
            // The wait gives a failed server call time to show its error popup before the check.
            Wait(0.5);
            Assert.Null(OpenPopup("SERVER ERROR"));
            Assert.Equal(2, Player.Boxes.Count);
            Assert.Equal(2, MetaManager.Instance.MetaData.VictoryPoints);
        }
    }
}
