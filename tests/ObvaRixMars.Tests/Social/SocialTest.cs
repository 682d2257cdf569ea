using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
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
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Tests.Client;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Tests.Social
{
    /// <summary>
    /// The program started up to the Menu scene, and the Menu's objects that the friends, leaderboard
    /// and match jobs use, built as the scene file would give them: a serialized field that holds a UI
    /// element gets a child object of its own, popups hang under one navigation root.
    /// </summary>
    public abstract class SocialTest : ClientTest
    {
        private GameObject prefabs;
        private UiNavogationItemsBehaviour navigation;

        /// <summary>
        /// The friends' data outlives the objects, as in one run of the game: a test starts it empty.
        /// </summary>
        protected SocialTest()
        {
            FriendMonitorBehaviour.FriendsData.ClearStatus();
        }

        protected static bool SceneActive(WxScene scene)
        {
            return SceneManager.GetActiveScene().name == scene.GetNameScene();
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
            Build<SharedUiPresenterBehaviour>(("scene", WxScene.Menu), ("popupPrefab", Field(rootUi, "popupPrefab")),
                ("processingViwerPrefab", Field(rootUi, "processingViwerPrefab")),
                ("findGamePrefab", Prefab<FindGameViewBehaviour>(("tippsSprite", new Sprite[0])).gameObject));
        }

        /// <summary>
        /// A behaviour on a new object of the active scene: the given fields, then a child for each
        /// UI field left empty; its Awake runs here.
        /// </summary>
        protected static T Build<T>(params (string Field, object Value)[] values) where T : MonoBehaviour
        {
            return Build<T>(typeof(RectTransform), values);
        }

        /// <summary>
        /// The same, with a component of the given type beside the behaviour.
        /// </summary>
        protected static T Build<T>(Type beside, params (string Field, object Value)[] values) where T : MonoBehaviour
        {
            var gameObject = new GameObject(typeof(T).Name, typeof(RectTransform));
            if (gameObject.GetComponent(beside) == null)
            {
                gameObject.AddComponent(beside);
            }

            gameObject.SetActive(false);
            var component = Fill(gameObject.AddComponent<T>(), values);
            gameObject.SetActive(true);
            return component;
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
        /// A prefab: a template under an inactive holder, whose copies come out active.
        /// </summary>
        protected T Prefab<T>(params (string Field, object Value)[] values) where T : MonoBehaviour
        {
            if (prefabs == null)
            {
                prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
            }

            var gameObject = new GameObject(typeof(T).Name, typeof(RectTransform));
            gameObject.transform.SetParent(prefabs.transform);
            return Fill(gameObject.AddComponent<T>(), values);
        }

        /// <summary>
        /// As the editor gives a component: its Reset when added, then the given values, then a child
        /// object for each UI field (and each array of them) still empty.
        /// </summary>
        private static T Fill<T>(T component, (string Field, object Value)[] values) where T : Component
        {
            component.GetType().GetMethod("Reset", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            foreach (var (field, value) in values)
            {
                component.Set(field, value);
            }

            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.IsDefined(typeof(SerializeField)) && x.GetValue(component) == null))
                {
                    var element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                    var make = element == typeof(GameObject) || element.IsSubclassOf(typeof(Component))
                        && !typeof(UiNavogationItemBehaviour).IsAssignableFrom(element);
                    if (!field.FieldType.IsArray)
                    {
                        field.SetValue(component, make ? Child(component, field.Name, element) : null);
                    }
                    else
                    {
                        var array = Array.CreateInstance(element, make ? 1 : 0);
                        if (make)
                        {
                            array.SetValue(Child(component, field.Name, element), 0);
                        }

                        field.SetValue(component, array);
                    }
                }
            }

            return component;
        }

        private static object Child(Component parent, string name, Type type)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            if (type == typeof(GameObject))
            {
                return child;
            }

            var component = child.GetComponent(type) ?? child.AddComponent(type);
            return component is MonoBehaviour behaviour && type.Assembly != typeof(GameObject).Assembly
                ? Fill(behaviour, new (string, object)[0])
                : component;
        }

        protected static object Field(object target, string name)
        {
            var type = target.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }

            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        protected static void Click(IPointerClickHandler control)
        {
            control.OnPointerClick(new PointerEventData(null));
        }

        protected static Button ButtonOf(Component behaviour, string field)
        {
            return (Button) Field(behaviour, field);
        }

        protected static PopupBehaviour OpenPopup(string title)
        {
            return Object.FindObjectsOfType<PopupBehaviour>()
                .FirstOrDefault(x => x.gameObject.activeInHierarchy && x.TitleText == title);
        }

        /// <summary>
        /// Waits for the popup of that title and taps one of its buttons.
        /// </summary>
        protected static void Answer(string title, string button)
        {
            Assert.True(RunUntil(() => OpenPopup(title) != null), "no popup " + title);
            Click(OpenPopup(title).GetComponentsInChildren<PopupButtonBehaviour>()
                .First(x => x.ButtonText == button)
                .GetComponent<Button>());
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
                .Select(mode => Build<MatchButtonBehaviour>(typeof(Button), ("state", mode)))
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
