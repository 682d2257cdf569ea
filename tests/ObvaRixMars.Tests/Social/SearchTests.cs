/*
 * Drives the Menu's play button through matchmaking against the test server. The solo and
 * random-duo tests click through the mode buttons and prompts until the Hive scene loads with the
 * player in it. The other tests raise the developer minimum of players to 99 so that no match
 * fills. Against that, they check three outcomes: a cancel button that appears only after a while,
 * a search cancelled straight through the manager, and a match that times out. Every ending must
 * leave the manager Idle and the player in no server match.
 */
using System.Linq;
using UniRx;
using UnityEngine.UI;
using Xunit;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Storage;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Social
{
    /// <summary>
    /// The play button of the Menu: the mode chosen, a solo or random duo search up to the Hive scene
    /// load, a cancelled search and a match that is not found.
    /// </summary>
    public class SearchTests : SocialTest
    {
        [Fact]
        public void ASoloSearchAfterThePromptForMoreDrawingsLoadsTheHive()
        {
            StartMenu();
            BuildFriendMonitor();
            var search = BuildSearch();

            Click(Field<Button>(search, "playGameButton"));
            // In this test the first press brings up the drawings prompt, and answering NO lets
            // the search go on.
            ClickPopup("TAKE MORE DRAWINGS?", "NO");

            var hive = AssertTheHiveLoadsWithMe();
            Assert.False(hive.Coop);
            Assert.Equal(4, hive.Actors.Count);
        }

        [Fact]
        public void ARandomDuoChosenInTheModesAndTheCoopSelectorLoadsACoopHive()
        {
            StartMenu();
            // With this count at 3, the tests that set it never answer the drawings prompt after
            // pressing play.
            PrefsStorage.Instance.CountShowTakeMoreDrawingsToday = 3;
            BuildFriendMonitor();
            var search = BuildSearch();
            var modes = Field<MatchButtonModeBehaviour>(search, "modeBehaviour");
            var coopSelector = Field<SelectCoopModeBehaviour>(search, "coopModeSelector");
            var buttons = Field<MatchButtonBehaviour[]>(modes, "stateObjects");
            // The search starts in Solo with the second mode button hidden. Clicking the first
            // button and then the second is the path that ends in Duo, as asserted below.
            Assert.True(RunUntil(() => modes.CurrentState == MatchMode.Solo && !buttons[1].gameObject.activeSelf));

            Click(buttons[0].Button);
            Click(buttons[1].Button);
            Click(Field<Button>(search, "playGameButton"));
            Assert.True(coopSelector.gameObject.activeSelf);
            Click(Field<Button>(coopSelector, "randomDuo"));

            Assert.True(AssertTheHiveLoadsWithMe().Coop);
            Assert.Equal(MatchMode.Duo, modes.CurrentState);
            Assert.True(SearchMatchManager.Instance.IsRandomCoop);
        }

        [Fact]
        public void ACancelButtonShownAfterTheSearchTimeLeavesTheMatchWithoutAPopup()
        {
            StartMenu();
            PrefsStorage.Instance.CountShowTakeMoreDrawingsToday = 3;
            // With 99 players needed, the match never fills, so the search stays waiting until it
            // is cancelled.
            SimpleStorage.Instance.DeveloperMinPlayers = 99;
            BuildFriendMonitor();
            var search = BuildSearch();

            Click(Field<Button>(search, "playGameButton"));
            Assert.True(RunUntil(() => ServerStore.Matches.Any(x => x.Players.Contains(Me.Id))));
            Asking();
            var view = UnityEngine.Object.FindObjectsOfType<FindGameViewBehaviour>().Single();
            // The cancel button starts hidden and only shows once the search has run for a while.
            // The next line polls until it appears.
            Assert.False(Field<Button>(view, "cancelButton").gameObject.activeInHierarchy);
            Assert.True(RunUntil(() => Field<Button>(view, "cancelButton").gameObject.activeInHierarchy));
            Click(Field<Button>(view, "cancelButton"));

            Assert.True(RunUntil(() => !view.gameObject.activeInHierarchy));
            Assert.Equal(SearchMatchManager.SearchState.Idle, SearchMatchManager.Instance.SearchingState);
            Assert.DoesNotContain(ServerStore.Matches, x => x.Players.Contains(Me.Id));
            // Cancelling the search must not stop the friend monitor. Its invites polling still
            // reaches one invite afterwards.
            Assert.True(RunUntil(() => FriendMonitorBehaviour.FriendsData.GetInvites?.Length == 1), "the friends' polling goes on");
            // A cancel closes the search quietly, so the not-enough-players popup must be absent.
            Assert.Null(OpenPopup("BLAHHHH"));
        }

        [Fact]
        public void ASearchCancelledBeforeItsMatchIsFoundLeavesItWhenItComes()
        {
            StartMenu();
            SimpleStorage.Instance.DeveloperMinPlayers = 99;
            System.Exception error = null;
            // Calls the manager directly, with no UI, and keeps whatever error the search stream
            // ends with.
            SearchMatchManager.Instance.FindMach(MatchMode.Solo).Subscribe(_ => { }, ex => error = ex);

            // The cancel is awaited while the match can still not fill. The pending search must
            // then fail with CanceledSearchingMatchException, and the player must be out of every
            // match.
            Await(SearchMatchManager.Instance.CancelSearchGame());

            Assert.True(RunUntil(() => error != null));
            Assert.IsType<CanceledSearchingMatchException>(error);
            Assert.DoesNotContain(ServerStore.Matches, x => x.Players.Contains(Me.Id));
            Assert.Equal(SearchMatchManager.SearchState.Idle, SearchMatchManager.Instance.SearchingState);
        }

        [Fact]
        public void AMatchLostBeforeItIsReadyTellsThereAreNotEnoughPlayers()
        {
            StartMenu();
            PrefsStorage.Instance.CountShowTakeMoreDrawingsToday = 3;
            SimpleStorage.Instance.DeveloperMinPlayers = 99;
            // A match time of 1 with 99 players needed makes the match run out before it is ready.
            // The player then gets the beta not-enough-players popup and stays in the Menu scene.
            SimpleStorage.Instance.DeveloperMatchTime = 1;
            BuildFriendMonitor();
            var search = BuildSearch();

            Click(Field<Button>(search, "playGameButton"));

            Assert.True(RunUntil(() => OpenPopup("BLAHHHH") != null));
            Assert.StartsWith("We're in beta test and there not enough players online", OpenPopup("BLAHHHH").BodyText);
            Assert.True(SceneActive(WxScene.Menu));
        }
    }
}
