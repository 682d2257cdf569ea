// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene, SceneManager, LoadSceneMode. Scenes have no
// content: loading one makes an empty scene of that name; objects created later go to the active scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityPlayer;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are integer handles into a name table and a loaded list. Reset seeds one unnamed
    /// active scene, and each load takes the next handle, destroying the root objects of every
    /// loaded scene first in Single mode.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int sceneHandle;

        internal Scene(int handle)
        {
            sceneHandle = handle;
        }

        public int handle
        {
            get { return sceneHandle; }
        }

        public string name
        {
            get { return SceneManager.NameOf(sceneHandle); }
        }

        public bool isLoaded
        {
            get { return SceneManager.Loaded.Contains(sceneHandle); }
        }

        public bool IsValid()
        {
            return sceneHandle != 0;
        }

        public GameObject[] GetRootGameObjects()
        {
            var handle = sceneHandle;
            return GameObject.All.Where(o => o.transform.parent == null && o.sceneHandle == handle).ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene.sceneHandle == sceneHandle;
        }

        public override int GetHashCode()
        {
            return sceneHandle;
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.sceneHandle == rhs.sceneHandle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.sceneHandle != rhs.sceneHandle;
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static readonly List<int> Loaded = new List<int>();
        private static int lastHandle;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Raised when a scene has been loaded (the host builds its objects here, if any).</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static int ActiveHandle { get; private set; }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveHandle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }

            ActiveHandle = scene.handle;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(Loaded.FirstOrDefault(h => names[h] == name));
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadNow(sceneName, mode);
        }

        /// <summary>Loads in the next frame; activation waits while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            PlayerLoop.StartCoroutine(Load(operation, sceneName, mode));
            return operation;
        }

        /// <summary>Null when no scene of that name is loaded; else unloads it in the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = GetSceneByName(sceneName);
            if (!scene.IsValid())
            {
                return null;
            }

            var operation = new AsyncOperation();
            PlayerLoop.StartCoroutine(Unload(operation, scene.handle));
            return operation;
        }

        internal static string NameOf(int handle)
        {
            string name;
            return names.TryGetValue(handle, out name) ? name : null;
        }

        internal static void Reset()
        {
            names.Clear();
            Loaded.Clear();
            names[DontDestroyOnLoadHandle] = "DontDestroyOnLoad";
            names[++lastHandle] = "";
            Loaded.Add(lastHandle);
            ActiveHandle = lastHandle;
        }

        private static IEnumerator Load(AsyncOperation operation, string sceneName, LoadSceneMode mode)
        {
            yield return null;
            operation.progress = 0.9f;
            while (!operation.allowSceneActivation)
            {
                yield return null;
            }

            LoadNow(sceneName, mode);
            operation.Complete();
        }

        private static IEnumerator Unload(AsyncOperation operation, int handle)
        {
            yield return null;
            UnloadNow(handle);
            operation.Complete();
        }

        private static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            // This runs at once for LoadScene, while Unity's LoadScene completes in the next
            // frame.
            if (mode == LoadSceneMode.Single)
            {
                foreach (var handle in Loaded.ToArray())
                {
                    UnloadNow(handle);
                }
            }

            var scene = new Scene(++lastHandle);
            names[scene.handle] = sceneName;
            Loaded.Add(scene.handle);
            if (mode == LoadSceneMode.Single || !Loaded.Contains(ActiveHandle))
            {
                ActiveHandle = scene.handle;
            }

            var handler = sceneLoaded;
            if (handler != null)
            {
                handler(scene, mode);
            }
        }

        private static void UnloadNow(int handle)
        {
            foreach (var root in new Scene(handle).GetRootGameObjects())
            {
                Object.DestroyNow(root);
            }

            Loaded.Remove(handle);
            if (ActiveHandle == handle)
            {
                ActiveHandle = Loaded.FirstOrDefault();
            }
        }
    }
}
