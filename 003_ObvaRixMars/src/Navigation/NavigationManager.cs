/*
 * Drives additive scene switching through a lazily created singleton. Each request is built as a
 * UniRx chain of AsyncOperation observables that shows the Root loading scene, unloads the
 * previous scene, loads the target, waits frame by frame until the target can be made active, and
 * animates a splash screen around these stages. One field tracks the current scene, and
 * LoadSceneAsync updates it when a load yields. LoadScene and LoadSceneSync keep one subscription
 * at a time and ignore new requests until it ends. Transitions among Root, Menu and Hive also log
 * analytics events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using ObvaRix.Mars.Scenes.Root;
using ObvaRix.Mars.Scenes.SharedElements.SplashScreen;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Navigation {
    public class NavigationManager {
        private static NavigationManager instance;
        /// <summary>
        /// Holds the running LoadScene or LoadSceneSync subscription. While it is non-null, further
        /// requests are dropped. DisposeLoading clears it.
        /// </summary>
        private IDisposable loadingDisposable;

        /// <summary>
        /// Seeds the tracked scene from the scene that is active when the singleton is first
        /// requested.
        /// </summary>
        private NavigationManager() {
            currentScene = SceneManager.GetActiveScene().name.GetNavigationScene();
        }

        /// <summary>
        /// Raised synchronously at the very start of LoadSceneObservable, before any step is built.
        /// </summary>
        public event Action<WxScene> StartedLoadingScene;

        /// <summary>
        /// Root doubles as the loading scene. GetSceneByName gives a default Scene when it isn't
        /// loaded, which the comparisons with new Scene() detect.
        /// </summary>
        private static Scene LoadingScene {
            get { return SceneManager.GetSceneByName(WxScene.Root.GetNameScene()); }
        }

        private Scene CurrentScene {
            get { return SceneManager.GetSceneByName(currentScene.GetNameScene()); }
        }

        public WxScene CurrentWxScene {
            get { return currentScene; }
        }

        private WxScene currentScene;
        /// <summary>
        /// Fallback progress sink, used when LoadSceneObservable gets no progress argument.
        /// </summary>
        public IPartingProgress ProgressShower;
        /// <summary>
        /// Every SetActiveSceneIfPossible call pushes its scene here, so one activation wait that
        /// polls over several frames pushes the same scene several times.
        /// </summary>
        public readonly Stack<WxScene> ShowedScenes = new Stack<WxScene>();

        public static NavigationManager Instance {
            get { return instance ?? (instance = new NavigationManager()); }
        }

        /// <summary>
        /// Returns a single null AsyncOperation when the target is already the tracked scene.
        /// Otherwise it picks one of four branches. Going to Root shows Root, unloads the old scene
        /// and reinitialises the root. A normal switch shows Root, unloads, animates the splash in
        /// and loads. withLoading false loads before unloading. Starting from Root just shows it
        /// and loads.
        /// </summary>
        public IObservable<AsyncOperation> LoadSceneObservable(WxScene scene, IPartingProgress progress = null,
            bool withLoading = true, bool resetProgres = true) {
            if (this.StartedLoadingScene != null) {
                this.StartedLoadingScene(scene);
            }

            // An explicit progress argument wins over ProgressShower. With neither, progress stays
            // null and the Safe* helpers receive null.
            if (progress == null && ProgressShower != null) {
                progress = ProgressShower;
            }

            if (resetProgres) {
                progress.SafeResetAll();
            }

            // Captured before anything runs, because LoadSceneAsync later overwrites currentScene
            // while the unload steps still need the scene being left.
            var previousScene = CurrentScene.name.GetNavigationScene();
            // A null name counts as being on the loading scene, just like Root, so there is
            // nothing to unload first.
            var currentSceneIsLoading = CurrentScene.name == null ||
                                        CurrentScene.name.Equals(WxScene.Root.GetNameScene());

            IObservable<AsyncOperation> loading =
                Observable.Return((AsyncOperation) null);
            if (CurrentScene.name != scene.GetNameScene()) {
                if (scene == WxScene.Root) {
                    // Adds one progress part for the wait before unloading.
                    // SafeCompleteCurrentStep closes it when the show stage completes.
                    progress.SafeAddPart(1, "waiting 1 for start unload scene");

                    // Root is shown and activated before the old scene unloads, so a scene stays
                    // loaded meanwhile. The 100 ms delays space the stages, and
                    // RootBehaviour.ReInit runs after the unload completes.
                    loading = ShowLoadingScene(progress).DoOnCompleted(() => { progress.SafeCompleteCurrentStep(); })
                        .Delay(TimeSpan.FromMilliseconds(100))
                        .ContinueWith(_ => UnloadSceneAsync(previousScene, progress)).Delay(TimeSpan.FromMilliseconds(100))
                        .DoOnCompleted(RootBehaviour.ReInit);
                }
                else if (withLoading && !currentSceneIsLoading) {
                    progress.SafeAddPart(1, "waiting 1 for start unload scene");

                    loading =
                        (ShowLoadingScene(progress).DoOnCompleted(() => { progress.SafeCompleteCurrentStep(); }))
                        .Delay(TimeSpan.FromMilliseconds(100))
                        .ContinueWith(_ => UnloadSceneAsync(previousScene, progress));

                    // Hive loads without the splash animating in first.
                    if (scene != WxScene.Hive) {
                        loading = loading.ContinueWith(
                            x => SplashScreenBehaviour.Instance.AnimateSplashScreen<AsyncOperation>(true, x));
                    }

                    loading = loading
                        .ContinueWith(_ => LoadSceneAsync(scene, progress));
                }
                else if (!currentSceneIsLoading) {
                    // Without the loading scene, the target loads first and the old scene is
                    // unloaded afterwards, so both are loaded together for a moment.
                    progress.SafeAddPart(1, "waiting 2 for start unload scene");

                    loading =
                        (LoadSceneAsync(scene, progress).DoOnCompleted(() => { progress.SafeCompleteCurrentStep(); }))
                        .Delay(TimeSpan.FromMilliseconds(100))
                        .ContinueWith(_ => UnloadSceneAsync(previousScene));
                }
                else {
                    loading = ShowLoadingScene(progress)
                        .ContinueWith(x => SplashScreenBehaviour.Instance.AnimateSplashScreen(true, x))
                        .ContinueWith(LoadSceneAsync(scene, progress));
                }

                // Shared tail for every scene change: log analytics for the old/new pair, poll
                // each frame until the target is active, then animate the splash out.
                loading = loading.DoOnCompleted(() => { SendAnalytics(previousScene, scene); })
                    .ContinueWith(x => ToWaitForObservable(() => SetActiveSceneIfPossible(scene), x));


                loading = loading.ContinueWith(x => SplashScreenBehaviour.Instance.AnimateSplashScreen(false, x));
            }

            return loading;
        }

        /// <summary>
        /// Animates the splash in, then subscribes to LoadSceneObservable. DisposeLoading runs on
        /// the first value, on error and on completion, so the next request is accepted only after
        /// that.
        /// </summary>
        public void LoadScene(WxScene scene, IPartingProgress progress = null, bool withLoading = true,
            bool resetProgres = true) {
            if (loadingDisposable == null) {
                loadingDisposable = SplashScreenBehaviour.Instance.AnimateSplashScreen(true)
                    .SelectMany(x => LoadSceneObservable(scene, progress, withLoading, resetProgres))
                    .Subscribe(_ => { DisposeLoading(); }, err => { DisposeLoading(); },
                        DisposeLoading);
            }
        }

        /// <summary>
        /// Shows Root, hides the splash, unloads the old scene with 100 ms gaps, then uses the
        /// non-async SceneManager.LoadScene. No progress is reported.
        /// </summary>
        public void LoadSceneSync(WxScene scene) {
            if (loadingDisposable == null) {
                // Read up front because ShowLoadingScene may load Root, which sets currentScene to
                // Root.
                var previusScene = CurrentScene.name.GetNavigationScene();
                loadingDisposable = SplashScreenBehaviour.Instance.AnimateSplashScreen(true)
                    .SelectMany(_ => ShowLoadingScene())
                    .ContinueWith(x => SplashScreenBehaviour.Instance.AnimateSplashScreen(false, x))
                    .Delay(TimeSpan.FromMilliseconds(100))
                    .ContinueWith(_ => UnloadSceneAsync(previusScene))
                    .Delay(TimeSpan.FromMilliseconds(100))
                    .Subscribe(x => {
                            // Loading inside onNext means activation polling starts only after the
                            // unload. The tracked scene changes only once activation succeeds.
                            SceneManager.LoadScene(scene.GetNameScene(), LoadSceneMode.Additive);
                            ToWaitForObservable(() => SetActiveSceneIfPossible(scene), x).Subscribe(a => {
                                Instance.currentScene = scene;
                                WxLogger.Info(a.ToString());
                            }, WxLogger.Err);
                        },
                        err => {
                            WxLogger.Err(err);
                            DisposeLoading();
                        }, DisposeLoading);
            }
        }

        /// <summary>
        /// Disposes and nulls the stored subscription so LoadScene or LoadSceneSync can start
        /// again.
        /// </summary>
        private void DisposeLoading() {
            loadingDisposable.DisposeSafe();
            loadingDisposable = null;
        }

        /// <summary>
        /// Polled each frame. It succeeds once the scene is loaded and is either already active or
        /// accepted by SetActiveScene. It then enables Root's root objects only if Root itself
        /// became active: activating Menu hides them, and activating Root shows them.
        /// </summary>
        private static bool SetActiveSceneIfPossible(WxScene wxScene) {
            instance.ShowedScenes.Push(wxScene);
            var scene = SceneManager.GetSceneByName(wxScene.GetNameScene());
            var res = scene != new Scene() && scene.isLoaded &&
                      (SceneManager.GetActiveScene().Equals(scene) || SceneManager.SetActiveScene(scene));
            if (res) {
                SetActiveLoadingScene(scene.name.Equals(WxScene.Root.GetNameScene()));
            }

            return res;
        }

        /// <summary>
        /// Toggles every root GameObject of the Root scene. It does nothing when Root isn't loaded.
        /// </summary>
        private static void SetActiveLoadingScene(bool active) {
            if (LoadingScene != new Scene()) {
                var scene = LoadingScene;
                foreach (var gameObject in scene.GetRootGameObjects()) {
                    gameObject.SetActive(active);
                }
            }
        }

        /// <summary>
        /// Loads Root only when it isn't loaded, then waits until it is active. The splash-out step
        /// is added only if something other than Root was active when the chain was built.
        /// </summary>
        private static IObservable<AsyncOperation> ShowLoadingScene(IPartingProgress progress = null) {
            IObservable<AsyncOperation> loading = Observable.Return((AsyncOperation) null);
            if (LoadingScene == new Scene()) {
                loading = LoadSceneAsync(WxScene.Root, progress);
            }

            loading = loading.ContinueWith(x => ToWaitForObservable(() => SetActiveSceneIfPossible(WxScene.Root), x));

            if (SplashScreenBehaviour.Instance != null && !SceneManager.GetActiveScene().Equals(LoadingScene)) {
                loading = loading.SelectMany(x => SplashScreenBehaviour.Instance.AnimateSplashScreen(false, x));
            }

            return loading;
        }

        /// <summary>
        /// Loads additively at low background priority with activation held back. After
        /// ToObservable yields, activation is re-allowed and the tracked scene switches to the
        /// target, before the scene is actually active.
        /// </summary>
        private static IObservable<AsyncOperation> LoadSceneAsync(WxScene scene, IPartingProgress progress = null) {
            Application.backgroundLoadingPriority = ThreadPriority.Low;
            var operation = SceneManager.LoadSceneAsync(scene.GetNameScene(), LoadSceneMode.Additive);
            operation.allowSceneActivation = false;
            var loading = operation.ToObservable(progress, 1, "Loading " + scene + " Scene");
            loading = loading.ContinueWith(x => {
                x.allowSceneActivation = true;
                Instance.currentScene = scene;
                return Observable.Return(x);
            });

            return loading;
        }


        /// <summary>
        /// SceneManager.UnloadSceneAsync returns null when it can't start the unload. In that case
        /// one null value is yielded so the chain still continues.
        /// </summary>
        private static IObservable<AsyncOperation> UnloadSceneAsync(WxScene scene, IPartingProgress progress = null) {
            IObservable<AsyncOperation> loading = Observable.Return((AsyncOperation) null);
            var operation = SceneManager.UnloadSceneAsync(scene.GetNameScene());
            if (operation != null) {
                loading = operation.ToObservable(progress, 1, "Unloading " + scene + " Scene");
            }

            return loading;
        }

        /// <summary>
        /// Only three transitions log: Menu to Hive, Hive to Menu (with FPS, quality and hardware
        /// data), and Root to Menu.
        /// </summary>
        private static void SendAnalytics(WxScene previusScene, WxScene currentScene) {
            if (previusScene == WxScene.Menu && currentScene == WxScene.Hive) {
                AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.StartGame);
            }
            else if (previusScene == WxScene.Hive && currentScene == WxScene.Menu) {
                var data = new Dictionary<string, object>();
                data.Add(AnalyticDataNames.AwerageFps.ToString(), PrefsStorage.Instance.LastAwerageFps);
                data.Add(AnalyticDataNames.GraphicQuality.ToString(), Quality.Current);
                data.Add(AnalyticDataNames.MemorySize.ToString(), SystemInfo.systemMemorySize);
                data.Add(AnalyticDataNames.ProcessorCount.ToString(), SystemInfo.processorCount);
                data.Add(AnalyticDataNames.ProcessorFrequency.ToString(), SystemInfo.processorFrequency);
                AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.EndGame, data);
            }
            else if (previusScene == WxScene.Root && currentScene == WxScene.Menu) {
                AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.OpenMenu);
            }
        }

        /// <summary>
        /// Turns a condition into a one-value observable that passes op through as its value, so
        /// the chain keeps the preceding AsyncOperation.
        /// </summary>
        private static IObservable<AsyncOperation> ToWaitForObservable(Func<bool> func,
            AsyncOperation op = null) {
            if (func == null) {
                throw new ArgumentNullException("func");
            }

            return Observable.FromMicroCoroutine<AsyncOperation>((observer, cancellationToken) =>
                ObservableWaitingResultRoutine(func, observer, cancellationToken, op));
        }

        private static IEnumerator ObservableWaitingResultRoutine<T>(Func<bool> func, IObserver<T> observer,
            CancellationToken cancellationToken, T defaultResult) {
            // Checks before the first frame wait, so a condition that already holds completes
            // immediately. Cancellation also ends the wait and still emits the value.
            while (!func() && !cancellationToken.IsCancellationRequested) {
                yield return new WaitForEndOfFrame();
            }

            observer.OnNext(defaultResult);
            observer.OnCompleted();
        }
    }
}
