using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Player;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.Menu.Popups;
using ObvaRix.Mars.Scenes.Menu.Shop;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Tests.Client;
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
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == WxScene.Menu.GetNameScene()));
            var sharedUi = Object.Instantiate(Resources.FindObjectsOfTypeAll<SharedUiPresenterBehaviour>().Single());
            sharedUi.Set("scene", WxScene.Menu).Set("currentCanvasTransform", Child(null, "Canvas")).gameObject.SetActive(true);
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
            var shop = Item<UiNavogationItemBehaviour>(root, ("navigationItem", NavigationItems.Shop));
            var strip = Create<SetAnchorInShopLayout>();
            strip.gameObject.AddComponent<HorizontalLayoutGroup>();
            strip.transform.SetParent(shop.transform, false);
            var types = new[] {ProductType.Currency, ProductType.Inapp, ProductType.Consumable, ProductType.Chest, ProductType.Token};
            var itemPrefab = Prefab<ShopItemBehaviour>(x => x.gameObject.AddComponent<Button>().onClick.AddPersistentListener(x, "BuyItem"));
            var sections = types.Select(type => Build<SubShopBehaviour>(Child(strip.transform, type.ToString()),
                ("type", new[] {type}), ("itemPrefab", itemPrefab))).ToArray();
            var offers = Build<ShopOffersBehaviour>(Child(strip.transform, "Offers"), ("itemPrefab", Prefab<ShopOfferItemBehaviour>()));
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
        /// A card with its info panel.
        /// </summary>
        protected static T Card<T>(Transform parent, params (string Field, object Value)[] fields) where T : CardBehaviour
        {
            var card = Create<T>(fields);
            card.Set("infoSlot", Build<InfoSlotBehaviour>(card.transform)).transform.SetParent(parent, false);
            return Activate(card);
        }

        /// <summary>
        /// A prefab: a template that waits under an inactive holder; its copies come out active.
        /// </summary>
        protected static GameObject Prefab<T>(Action<T> setup = null) where T : MonoBehaviour
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            var template = Create<T>();
            template.transform.SetParent(holder.transform, false);
            setup?.Invoke(template);
            return Activate(template).gameObject;
        }

        protected static Transform Child(Transform parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child.transform;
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
        /// A behaviour's object as a scene's file gives it: the given fields set, the other
        /// serialized fields holding objects of their own (a behaviour of the project's is taken
        /// from the scene when one of that type is there), then awake. Under an inactive parent
        /// it wakes with the parent.
        /// </summary>
        protected static T Build<T>(Transform parent, params (string Field, object Value)[] fields) where T : MonoBehaviour
        {
            var behaviour = Create<T>(fields);
            behaviour.transform.SetParent(parent, false);
            return Activate(behaviour);
        }

        protected static T Build<T>(params (string Field, object Value)[] fields) where T : MonoBehaviour
        {
            return Build<T>(null, fields);
        }

        /// <summary>
        /// The behaviour not awake yet, so that parts can be built under it first.
        /// </summary>
        protected static T Create<T>(params (string Field, object Value)[] fields) where T : MonoBehaviour
        {
            var gameObject = new GameObject(typeof(T).Name, typeof(RectTransform));
            gameObject.SetActive(false);
            var behaviour = gameObject.AddComponent<T>();
            foreach (var field in fields)
            {
                behaviour.Set(field.Field, field.Value);
            }
            return behaviour;
        }

        protected static T Activate<T>(T behaviour) where T : MonoBehaviour
        {
            Fill(behaviour, behaviour.transform);
            behaviour.gameObject.SetActive(true);
            return behaviour;
        }

        /// <summary>
        /// Runs the player loop for that long, requests that are on their way included.
        /// </summary>
        protected static void Wait(double seconds)
        {
            RunUntil(() => false, seconds);
        }

        /// <summary>
        /// A tap on a button or toggle, or on the button of the given object.
        /// </summary>
        protected static void Click(Component target)
        {
            (target as IPointerClickHandler ?? target.GetComponent<Button>()).OnPointerClick(new PointerEventData(null));
        }

        /// <summary>
        /// The open popup of the Menu scene with this title or text.
        /// </summary>
        protected static PopupBehaviour Popup(string text)
        {
            return Object.FindObjectsOfType<PopupBehaviour>()
                .FirstOrDefault(x => x.Scene == WxScene.Menu && (x.TitleText == text || x.BodyText == text));
        }

        protected static void ClickPopup(string text, string button)
        {
            Click(Popup(text).GetComponentsInChildren<PopupButtonBehaviour>().First(x => x.ButtonText == button));
        }

        /// <summary>
        /// A serialized field's value, to see what a behaviour shows.
        /// </summary>
        protected static T Field<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return (T) field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public override void Dispose()
        {
            PlayerLoop.Error -= errors.Add;
            base.Dispose();
            Assert.Empty(errors);
        }

        private static void Fill(object target, Transform parent)
        {
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(target) == null)
                    {
                        field.SetValue(target, Make(field.FieldType, parent, field.Name));
                    }
                }
            }
        }

        private static object Make(Type type, Transform parent, string name)
        {
            if (type.IsArray)
            {
                var element = type.GetElementType();
                var key = element.GetFields().FirstOrDefault();
                var items = typeof(Object).IsAssignableFrom(element)
                    ? new[] {Make(element, parent, name)}.Where(x => x != null).ToArray()
                    : element.IsSerializable && key != null && key.FieldType.IsEnum
                        ? Enum.GetValues(key.FieldType).Cast<object>().Select(value => Entry(element, key, value, parent)).ToArray()
                        : new object[0];
                var array = Array.CreateInstance(element, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }

            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
            {
                var child = Child(parent, name);
                return type == typeof(GameObject) ? (object) child.gameObject : child;
            }

            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }

            if (type.Assembly != typeof(Component).Assembly)
            {
                return Resources.FindObjectsOfTypeAll<Component>().FirstOrDefault(x => x.GetType() == type);
            }

            var component = Child(parent, name).gameObject.AddComponent(type);
            Fill(component, component.transform);
            return component;
        }

        /// <summary>
        /// One entry of a list that a scene sets up per value of an enum, such as one look per skin.
        /// </summary>
        private static object Entry(Type type, FieldInfo key, object value, Transform parent)
        {
            var entry = Activator.CreateInstance(type, true);
            key.SetValue(entry, value);
            Fill(entry, parent);
            return entry;
        }
    }
}
