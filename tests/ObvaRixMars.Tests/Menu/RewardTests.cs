/*
 * Tests the menu's reward flows against the player record on the server. DailyRewards builds a
 * daily popup with five reward cells and a timer, plus a wheel of fortune with its animation. It
 * links the two through a DailyRewardsManager. The daily tests call PrefsStorage.NextSession
 * before building it. The quest and level-up tests build their own behaviours and move the server
 * data forward with MatchSave or with new xp and rating points. They then check both the screens
 * and the stored values.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.DailyRewards;
using ObvaRix.Mars.Scenes.Menu.DailyRewards.WheelOfFortune;
using ObvaRix.Mars.Scenes.Menu.LevelUp;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.Menu.Profile;
using ObvaRix.Mars.Scenes.Menu.Rank;
using ObvaRix.Mars.Scenes.Menu.UserInfo;
using ObvaRix.Mars.Scenes.Menu.Quests;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Storage;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The rewards: the daily gift, the wheel of fortune, quests and the level-up screen.
    /// </summary>
    public class RewardTests : MenuTest
    {
        private readonly RootMenuNavigationBehaviour navigation;

        public RewardTests()
        {
            navigation = Navigation();
        }

        private (DailyPopupBehaviour Popup, WheelFortuneBehaviour Wheel) DailyRewards()
        {
            // The five cells are built under the popup's own transform and set into its rewards
            // field before the popup starts.
            var popup = Item<DailyPopupBehaviour>(navigation, x => x.Set("rewards",
                Enumerable.Range(0, 5).Select(_ => Build<DailyRewardCellBehaviour>(x.transform)).ToArray()), ("timerBehaviour", Build<TimerBehaviour>()));
            var wheel = Item<WheelFortuneBehaviour>(navigation, x => Build<WheelAnimatingBehaviour>(x.transform));
            Build<DailyRewardsManager>(("dailyPopupBehaviour", popup), ("wheelFortuneBehaviour", wheel));
            return (popup, wheel);
        }

        [Fact]
        public void TheDailyGiftIsClaimedOnceADay()
        {
            PrefsStorage.Instance.NextSession();
            var (popup, _) = DailyRewards();
            var cells = Field<DailyRewardCellBehaviour[]>(popup, "rewards");
            Assert.True(RunUntil(() => popup.IsOpen));
            // Before the claim, the first cell is the one that shines.
            Assert.True(Field<GameObject>(cells[0], "shineImageObject").activeSelf);

            Click(Field<Button>(popup, "getRewardButton"));

            // The claim brings soft to 600 and marks the first cell as collected, while the popup
            // stays open.
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.Soft == 600 && Field<Image>(cells[0], "assembledRevardImage").gameObject.activeSelf));
            Assert.True(popup.IsOpen);
            Assert.False(Field<GameObject>(cells[1], "shineImageObject").activeSelf);
            // The second click closes the popup, and the server has moved the gift index to 1.
            Click(Field<Button>(popup, "getRewardButton"));
            Assert.False(popup.IsOpen);
            Assert.Equal(1, Player.GiftIndex);
        }

        [Fact]
        public void AFailedClaimOfTheDailyGiftCanBeClaimedAgain()
        {
            PrefsStorage.Instance.NextSession();
            var (popup, _) = DailyRewards();
            Assert.True(RunUntil(() => popup.IsOpen));
            // With the next gift a day ahead the server refuses the claim, and the popup closes
            // anyway.
            Player.NextGiftAt = DateTime.UtcNow.AddDays(1);
            Click(Field<Button>(popup, "getRewardButton"));
            Assert.True(RunUntil(() => !popup.IsOpen));

            // Making the gift due and asking again must still pay it, so the failed claim left
            // nothing blocking.
            Player.NextGiftAt = DateTime.UtcNow;
            DailyRewardsManager.Instance.GetRevardIfPosible();

            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.Soft == 600));
        }

        [Fact]
        public void TheWheelGiftSpinsThePrizeAndAnAdSpinsAgain()
        {
            PrefsStorage.Instance.NextSession();
            // Gift index 3 makes this day's gift the wheel, which opens in place of a direct
            // reward.
            Player.GiftIndex = 3;
            var (popup, wheel) = DailyRewards();
            Assert.True(RunUntil(() => popup.IsOpen));
            Click(Field<Button>(popup, "getRewardButton"));
            Assert.True(wheel.IsOpen);

            Advertisement.SetReady(true);
            try
            {
                Click(Field<Button>(wheel, "tapToSpinButton"));
                var adButton = Field<GameObject>(wheel, "adButtonLayout");
                // Both spins wait for the ad button with a larger limit of 30, leaving room for
                // the wheel's animation.
                Assert.True(RunUntil(() => adButton.activeSelf, 30));
                Click(Field<Button>(wheel, "adButton"));
                // The ad button hides as the extra spin starts and comes back when it ends.
                Assert.False(adButton.activeSelf);
                Assert.True(RunUntil(() => adButton.activeSelf, 30));
            }
            finally
            {
                Advertisement.SetReady(false);
            }
            Click(Field<Button>(wheel, "continueButton"));

            // Continuing ends the wheel: the gift index becomes 4, no twist is left on the player,
            // and a won item is named.
            Assert.True(RunUntil(() => Player.GiftIndex == 4 && !wheel.IsOpen));
            Assert.Null(Player.Twist);
            Assert.NotEmpty(Field<Text>(wheel, "wonItemText").text);
        }

        [Fact]
        public void AQuestProgressesWithMatchesAndItsRewardIsClaimed()
        {
            var quest = Build<QuestBehaviour>();
            Build<QuestManagerBehaviour>(("questBehaviour", quest));
            // The first quest needs one match.
            Assert.True(RunUntil(() => Field<Text>(quest, "sliderText").text == "0/1"));

            // Saving a match raises CountGameSave; Init then reloads the quest so it shows as
            // complete.
            MetaManager.Instance.MatchSave();
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.CountGameSave == 1));
            QuestManagerBehaviour.Instance.Init();
            Assert.True(RunUntil(() => Field<GameObject>(quest, "enableObject").activeSelf));
            Click(Field<Button>(quest, "getRewardButton"));

            // The claim leaves soft at 600, and the next quest needs three matches.
            Assert.True(RunUntil(() => Field<Text>(quest, "sliderText").text == "0/3"));
            Assert.Equal(600, MetaManager.Instance.MetaData.Soft);
        }

        [Fact]
        public void ARisenLevelShowsItsRewardsOnceAndTheHeaderFollows()
        {
            // Each reward view is built under the screen and set into its field.
            var screen = Item<LevelUpScreenBehaviour>(navigation, x =>
            {
                foreach (var reward in new[] {"rewardHard", "rewardSoft", "rewardMed", "rewardHp"})
                {
                    x.Set(reward, Build<ReawardBehaviour>(x.transform));
                }
            }, ("isPopup", true));
            // The level-up initiator hangs off the first menu view, which is what opens the
            // screen.
            Item<FirstMenuViewNavigationBehaviour>(navigation, ("levelUpInitiator", Build<InitiatorLevelUpBehaviour>(("levelUpScreenBehaviour", screen))));
            var level = Create<LevelReflectorBehaviour>();
            level.gameObject.AddComponent<Text>();
            Activate(level);
            var experience = Build<ExperienceSliderBehaviour>();
            var rank = Build<RankBehaviour>();
            // Nothing has risen yet, so the screen must stay shut.
            Wait(0.1);
            Assert.False(screen.IsOpen);

            // 100 xp lifts the player to level 2; Recount updates the derived values before the
            // client reloads.
            Player.Data["xp"] = 100;
            Player.Data["ratingPoints"] = 150;
            Player.Recount();
            Await(MetaManager.Instance.InitDataAsync(AuthorizationManager.Instance.CurrentAccount));

            Assert.True(screen.IsOpen);
            Assert.Equal("LEVEL 2", Field<Text>(screen, "levelText").text);
            Assert.Contains("5", Field<Text>(Field<ReawardBehaviour>(screen, "rewardHard"), "countRevardText").text);
            // The HP reward text carries colour markup around the +10 HP.
            Assert.Contains("+</color> <color=\"#fe9f23\">10 HP", Field<Text>(Field<ReawardBehaviour>(screen, "rewardHp"), "countRevardText").text);
            // The shown level is saved to the server settings as previous_Level and kept in the
            // preferences, so the screen shows only once.
            Assert.True(RunUntil(() => (int?) Player.Data["settings"]["previous_Level"] == 2));
            Assert.Equal(2, PlayerPreferencesManager.Instance.PlayerPreferences.PreviousLevel);
            Assert.Equal("Level 2", level.GetComponent<Text>().text);
            // The experience bar shows 100 of 300 xp toward the next level, and the rank shows the
            // 150 rating points.
            Assert.Equal("100/300 XP", Field<Text>(experience, "subscriptionProgressText").text);
            Assert.Equal("150", Field<Text>(rank, "ratingPointsText").text);
        }
    }
}
