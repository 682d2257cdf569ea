using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Auth;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Player;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Tests.Client;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Social
{
    /// <summary>
    /// The program started up to the Menu scene, and the Menu's objects that the friends, leaderboard
    /// and match jobs use, built as the scene file would give them: a serialized field that holds a UI
    /// element gets a child object of its own, popups hang under one navigation root.
    /// </summary>
    public abstract class SocialTest : ClientTest
    {
        private UiNavogationItemsBehaviour navigation;

        /// <summary>
        /// The friends' data outlives the objects, as in one run of the game: a test starts it empty.
        /// </summary>
        protected SocialTest()
        {
            FriendMonitorBehaviour.FriendsData.ClearStatus();
        }

        protected static Account Me
        {
            get { return AuthorizationManager.Instance.CurrentAccount; }
        }

        /// <summary>
        /// Starts the program until the Menu scene is active and builds the Menu's shared UI.
        /// </summary>
        protected void StartMenu()
        {
            RootScene.Build();
            Assert.True(RunUntil(() => SceneActive(WxScene.Menu)));
            PrefsStorage.Instance.DidShowTutor = true;
            var rootUi = Resources.FindObjectsOfTypeAll<SharedUiPresenterBehaviour>().Single();
            navigation = Build<UiNavogationItemsBehaviour>();
            Build<MessageControllerBehaviour>();
            Build<SharedUiPresenterBehaviour>(("scene", WxScene.Menu), ("popupPrefab", Field<GameObject>(rootUi, "popupPrefab")),
                ("processingViwerPrefab", Field<GameObject>(rootUi, "processingViwerPrefab")),
                ("findGamePrefab", Prefab<FindGameViewBehaviour>(x => x.Set("tippsSprite", new Sprite[0]))));
        }

        /// <summary>
        /// A popup of the Menu's navigation, closed.
        /// </summary>
        protected T Popup<T>(params (string Field, object Value)[] values) where T : UiNavogationItemBehaviour
        {
            var popup = Build<T>(values.Concat(new (string, object)[] { ("parent", navigation), ("isPopup", true) }).ToArray());
            popup.gameObject.SetActive(false);
            return popup;
        }

        /// <summary>
        /// The friends' monitor of the Menu with its party waiting popup; its polling starts.
        /// </summary>
        protected FriendMonitorBehaviour BuildFriendMonitor()
        {
            return Build<FriendMonitorBehaviour>(("partyWaiterBehaviour", Popup<WaitingForFriendBehaviour>()));
        }

        /// <summary>
        /// The play button with its mode buttons (solo, duo) and the co-op mode selector, once the
        /// match settings are in.
        /// </summary>
        protected SearchMatchBehaviour BuildSearch()
        {
            Build<MatchSettingsManagerBehaviour>();
            var buttons = new[] { MatchMode.Solo, MatchMode.Duo }
                .Select(mode =>
                {
                    var button = Create<MatchButtonBehaviour>(("state", mode));
                    button.gameObject.AddComponent<Button>();
                    return Activate(button);
                })
                .ToArray();
            var search = Build<SearchMatchBehaviour>(("modeBehaviour", Build<MatchButtonModeBehaviour>(("stateObjects", buttons))),
                ("coopModeSelector", Popup<SelectCoopModeBehaviour>()));
            Assert.True(RunUntil(() => MatchSettingsManagerBehaviour.Instance.LastValue != null));
            return search;
        }

        /// <summary>
        /// The Hive scene is loaded with the match's hive and this player's identity in it.
        /// </summary>
        protected static Hive AssertTheHiveLoadsWithMe()
        {
            Assert.True(RunUntil(() => SceneActive(WxScene.Hive), 20));
            var storage = SimpleStorage.Instance;
            Assert.Equal(storage.Db.Hive.Actors.Single(x => x.Id == Me.Id).Identity, storage.LocalIdentity);
            return storage.Db.Hive;
        }

        protected string Code(Account account)
        {
            return (string) ServerStore.Find(account.Id).Data["code"];
        }

        protected string Name(Account account)
        {
            return (string) ServerStore.Find(account.Id).Data["nickname"];
        }

        /// <summary>
        /// Another player, signed in anonymously on the same server.
        /// </summary>
        protected static Account SignIn()
        {
            var result = Await(Executor.Execute<AuthResult>(new GetAnonymousAuth(), false));
            return new Account(result.PlayerMetaData, result.Token);
        }

        /// <summary>
        /// A new player who asks this one to be friends.
        /// </summary>
        protected static (Account Player, InviteResult Invite) Asking()
        {
            var code = MetaManager.Instance.MetaData.Code;
            var asking = SignIn();
            return (asking, As(asking, () => new GetFriendsInvitePlayerRequest(code).Execute(false)));
        }

        /// <summary>
        /// Runs the requests that the call makes as another player.
        /// </summary>
        protected static T As<T>(Account account, Func<IObservable<T>> call)
        {
            var own = Me;
            AuthorizationManager.Instance.CurrentAccount = account;
            IObservable<T> running;
            try
            {
                running = call();
            }
            finally
            {
                AuthorizationManager.Instance.CurrentAccount = own;
            }

            return Await(running);
        }
    }
}
