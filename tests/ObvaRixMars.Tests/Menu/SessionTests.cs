/*
 * Drives the menu's side features through their Unity behaviours and checks what the player sees
 * and what gets stored. Each test builds only the behaviours it needs on top of the MenuTest base,
 * then clicks buttons, waits and asserts. State such as SimpleStorage, PrefsStorage, the
 * notification Manager and the player loop is reached through their singletons. The tests
 * therefore also check that a dismissal, a schedule or a session count stays as the code left it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using UTNotifications;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.RateUs;
using ObvaRix.Mars.Scenes.Menu.Tutorial;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Restarting;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Storage;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// What the menu shows around the game: messages and release notes, the how-to-play tutorial,
    /// the rate-us prompt, notifications while paused, and the restart after a long pause.
    /// </summary>
    public class SessionTests : MenuTest
    {
        [Fact]
        public void AMessageShowsUntilClosedAndReleaseNotesUntilRead()
        {
            // The view and the button are fetched once, so later steps watch the active state of
            // these same objects across the close, the release notes and the reload.
            var menu = MainMenu(Navigation());
            var view = Field<MessagesViewBehaviour>(menu, "messagesBehaviour");
            var button = Field<Button>(menu, "messagesButton");

            // The welcome message and the messages button appear asynchronously, so both must be
            // active before anything is clicked.
            Assert.True(RunUntil(() => view.gameObject.activeSelf && button.gameObject.activeSelf));
            // A short wait lets the message text be filled in before it is compared.
            Wait(0.1);
            Assert.Equal("Welcome to the test server!", Field<Text>(view, "contentText").text);
            // Closing the welcome message with its action button hides the view and leaves
            // AcceptNotify set.
            Click(Field<Button>(view, "actionButton"));
            Assert.False(view.gameObject.activeSelf);
            Assert.True(SimpleStorage.Instance.AcceptNotify);

            // The messages button stays visible after the welcome message is closed and now opens
            // the release notes instead.
            Click(button);
            Assert.Equal(MessageViewType.ReleaseNotes, view.ViewType);
            Assert.Equal("DAILY GIFTS, QUESTS AND THE WHEEL OF FORTUNE.", Field<Text>(view, "infoText").text);
            // Reading the release notes with the action button hides the messages button itself,
            // not just the view.
            Click(Field<Button>(view, "actionButton"));
            Assert.False(button.gameObject.activeSelf);

            // After a reload and a second of running, neither the closed message nor the read
            // notes return, so both dismissals survive a reload.
            menu.TryReload();
            Wait(1);
            Assert.False(view.gameObject.activeSelf);
            Assert.False(button.gameObject.activeSelf);
        }

        [Fact]
        public void TheTutorialPagesThroughItsSteps()
        {
            var navigation = Navigation();
            // The tutorial is assembled by hand as a popup navigation item holding a
            // TutorialMenuBehaviour. Its page prefab carries a step prefab, and each page dot gets
            // an Image.
            var tutorial = Item<TutorialNavigationBehaviour>(navigation, x => Build<TutorialMenuBehaviour>(x.transform,
                ("pagePrefab", Prefab<TutorialMenuPageBehaviour>(page => page.Set("stepPrefab", Prefab<TutorialMenuStepBehaviour>()))),
                ("dotPrefab", Prefab<PageIndicatorBehaviour>(dot => dot.gameObject.AddComponent<Image>()))), ("isPopup", true));
            // The tutorial is assigned to the navigation before the open button is clicked, so
            // that button opens this instance.
            navigation.Set("tutorialNavigationBehaviour", tutorial);
            var pages = tutorial.GetComponentInChildren<TutorialMenuBehaviour>(true);

            Click(Field<Button>(navigation, "openTutorialButton"));
            Wait(1);
            Assert.True(tutorial.IsOpen);
            Assert.Equal("BASIC", Field<Text>(pages, "subTitleText").text);
            // The first page is the BASIC one and holds three steps.
            Assert.Equal(3, Field<Transform>(pages, "pageParentTransform").GetChild(0).GetComponentsInChildren<TutorialMenuStepBehaviour>().Length);
            Click(Field<Button>(pages, "nextButton"));
            Assert.Equal("CONTROLS", Field<Text>(pages, "subTitleText").text);
            Wait(1);
            // Pressing next again after the second page brings back BASIC, so paging goes round
            // instead of stopping at the end.
            Click(Field<Button>(pages, "nextButton"));
            Assert.Equal("BASIC", Field<Text>(pages, "subTitleText").text);

            // Any of the close buttons closes the tutorial; the first one is used here.
            Click(Field<Button[]>(tutorial, "closeButtons")[0]);
            Assert.False(tutorial.IsOpen);
        }

        [Fact]
        public void AfterGoodGamesTheMenuAsksForARating()
        {
            // The popup, a Hive entry in the shown scenes and a count of two good games are all in
            // place before RateUsBehaviour is built. It then brings up the prompt on its own.
            var popup = Build<RateUsCustomPopupBehaviour>();
            NavigationManager.Instance.ShowedScenes.Push(WxScene.Hive);
            PrefsStorage.Instance.CountGoodGame = 2;

            Build<RateUsBehaviour>();

            Assert.True(RunUntil(() => Field<Text>(popup, "positiveButtonText").text == "RATE NOW"));
            // The first negative button dismisses the prompt and hides the popup.
            Click(Field<Button[]>(popup, "negativeButtons")[0]);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void NotificationsAreScheduledOnPauseAndCancelledOnResume()
        {
            Build<NotificationsBehaviour>();
            Player.AddBox("bronze");
            // The box unlocks 10 minutes ahead, which is 600 seconds, so its reminder should fire
            // a little under 600 seconds after the pause.
            Player.UnlockAt[(string) Player.Boxes[0]["id"]] = DateTime.UtcNow.AddMinutes(10);
            Await(MetaManager.Instance.InitDataAsync(AuthorizationManager.Instance.CurrentAccount));
            // The daily reward time is given in milliseconds: 3 hours is 10,800,000.
            NotificationsBehaviour.UpdateDailyRevardTime((long) TimeSpan.FromHours(3).TotalMilliseconds);

            // Pausing the player loop schedules the notifications. Key 300 must fire between 500
            // and 600 seconds, and keys 400 and 201 must also be present.
            PlayerLoop.Pause(true);
            var scheduled = Manager.Instance.Scheduled;
            Assert.InRange(scheduled[300].TriggerInSeconds, 500, 600);
            Assert.Contains(400, scheduled.Keys);
            Assert.Contains(201, scheduled.Keys);

            // Resuming cancels every scheduled notification, so the schedule is empty again.
            PlayerLoop.Pause(false);
            Assert.Empty(Manager.Instance.Scheduled);
        }

        [Fact]
        public void AnUnlockedBoxGetsBothRewardRemindersOnPause()
        {
            Build<NotificationsBehaviour>();
            Player.AddBox("bronze");
            // An unlock time of now means the box is already unlocked when the pause comes.
            Player.UnlockAt[(string) Player.Boxes[0]["id"]] = DateTime.UtcNow;
            Await(MetaManager.Instance.InitDataAsync(AuthorizationManager.Instance.CurrentAccount));

            PlayerLoop.Pause(true);

            // Exactly two of the scheduled notifications carry the reward text.
            Assert.Equal(2, Manager.Instance.Scheduled.Values.Count(x => x.Text == "Get your reward!"));
        }

        [Fact]
        public void ALongPauseStartsTheGameAgain()
        {
            // With maxIdleSeconds at 0, any pause of measurable length counts as too long.
            Build<RestartAppBehaviour>(("maxIdleSeconds", 0));

            PlayerLoop.Pause(true);
            // The 10 ms sleep gives the pause a nonzero length before play resumes.
            System.Threading.Thread.Sleep(10);
            PlayerLoop.Pause(false);

            // The restart goes through the root scene first and then the menu, and counts as the
            // second session.
            Assert.True(RunUntil(() => SceneActive(WxScene.Root)));
            Assert.True(RunUntil(() => SceneActive(WxScene.Menu)));
            Assert.Equal(2, PrefsStorage.Instance.SessionNumber);
        }
    }
}
