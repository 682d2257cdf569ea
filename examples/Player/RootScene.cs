using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityPlayer;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Root;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.SplashScreen;

namespace ObvaRix.Mars.Player
{
    /// <summary>
    /// The content of the Root scene, as its scene file would give it: the loading screen with its
    /// progress bar and RootBehaviour, the splash, and the scene's shared UI with its popup.
    /// </summary>
    public static class RootScene
    {
        private static GameObject prefabs;

        /// <summary>
        /// Loads the Root scene and builds its objects; their Awake runs here.
        /// </summary>
        public static void Build()
        {
            SceneManager.LoadScene(WxScene.Root.GetNameScene());

            var canvas = new GameObject("Canvas", typeof(RectTransform));
            var splashLayout = new GameObject("SplashLayout", typeof(CanvasGroup));
            splashLayout.transform.SetParent(canvas.transform);
            splashLayout.SetActive(false);
            Activate(new GameObject("Splash"), splash => splash.AddComponent<SplashScreenBehaviour>().Set("splashLayout", splashLayout));

            Activate(new GameObject("SharedUi"), shared => shared.AddComponent<SharedUiPresenterBehaviour>()
                .Set("scene", WxScene.Root)
                .Set("currentCanvasTransform", canvas.transform)
                .Set("popupPrefab", PopupPrefab())
                .Set("processingViwerPrefab", Prefab("Processing")));

            Activate(new GameObject("Loading"), loading =>
            {
                loading.AddComponent<Slider>();
                loading.AddComponent<SliderShowProgresBehaviour>();
                loading.AddComponent<RootBehaviour>();
            });
        }

        /// <summary>
        /// The popup open in the Root scene, or null.
        /// </summary>
        public static PopupBehaviour OpenPopup()
        {
            return Object.FindObjectsOfType<PopupBehaviour>().FirstOrDefault(x => x.Scene == WxScene.Root);
        }

        private static void Activate(GameObject gameObject, System.Action<GameObject> build)
        {
            gameObject.SetActive(false);
            build(gameObject);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// A prefab is an asset, not an object of the scene: the templates wait under an inactive
        /// holder, outside the scenes that load and unload, and their copies come out active.
        /// </summary>
        private static GameObject Prefab(string name)
        {
            if (prefabs == null)
            {
                prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
                Object.DontDestroyOnLoad(prefabs);
            }

            return Child(prefabs, name);
        }

        private static GameObject PopupPrefab()
        {
            var popup = Prefab("Popup");
            var buttons = Child(popup, "Buttons");
            buttons.AddComponent<PopupButtonsBehaviour>().Set("buttonPrefab", ButtonPrefab());
            popup.AddComponent<PopupBehaviour>()
                .Set("buttonsBehaviour", buttons.GetComponent<PopupButtonsBehaviour>())
                .Set("spiner", Child(popup, "Spiner").AddComponent<Image>())
                .Set("titleText", Child(popup, "Title").AddComponent<Text>())
                .Set("bodyText", Child(popup, "Body").AddComponent<Text>());
            return popup;
        }

        private static GameObject ButtonPrefab()
        {
            var prefab = Prefab("PopupButton");
            var label = Child(prefab, "Text");
            var button = prefab.AddComponent<Button>();
            var popupButton = prefab.AddComponent<PopupButtonBehaviour>()
                .Set("buttonText", label.AddComponent<Text>())
                .Set("button", button)
                .Set("background", prefab.AddComponent<Image>())
                .Set("textShadow", label.AddComponent<Shadow>());
            button.onClick.AddPersistentListener(popupButton, "OnClick");
            return prefab;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}
