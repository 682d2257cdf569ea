/*
 * Runs the startup sequence on the loading scene as one Rx chain: a server version check,
 * authorization, settings, meta data, customization and shop setup, then the Menu scene load, with
 * most steps taking the previous step's result. Progress goes to the SliderShowProgresBehaviour
 * found in Awake, which is also handed to NavigationManager. The state is static, so Awake must
 * run before Init or ReInit. A failed step restarts the whole sequence up to three times. After
 * that, RootErrorPopupPresenter shows a popup whose retry button starts one more attempt.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Sources.Util;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Root
{
    /// <summary>
    /// Raised when the version endpoint answers false; the error popup picks out this type to show
    /// the store-update popup with no retry.
    /// </summary>
    public class InvalidVersionException : Exception
    {
        
    }
    
    public class RootBehaviour : MonoBehaviour
    {
        private const int maxCountAttempts = 3;
        
        [SerializeField] private SplashLayoutBehaviour splashBehaviour;
        
        /// <summary>
        /// Static so that the static Init, its retries and ReInit can reach the component, its
        /// progress bar and the pending chain without an instance reference.
        /// </summary>
        private static RootBehaviour instance;
        private static SliderShowProgresBehaviour animator;
        private static IObservable<AsyncOperation> navigateChain;
        private static bool firstInitialization = true;
        private static IDisposable initedObservableSubscriprion;
        private MessagesWrapper currentWrapper;
        
        [UsedImplicitly]
        private void Awake()
        {
            instance = this;
            
            Servers.Instance.Initialize();
            AnalyticsWrapper.Initialize();
            
            animator = GetComponent<SliderShowProgresBehaviour>();
            NavigationManager.Instance.ProgressShower = animator;
        }

        private void Start()
        {
            if (RichUnity.IsAndroid())
            {
                RichScreen.Instance.Scale(0);
            }

            SoundsManagerBehaviour.PlaySound(WxScene.Root, Sound.LoadingBackground, true);
            Init();
            
            AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.OpenLoadingScene);
        }

        private void OnEnable()
        {
            SoundsManagerBehaviour.PlaySound(WxScene.Root, Sound.LoadingBackground, true);
        }

        public static void ReInit()
        {
            firstInitialization = true;
            Init();
        }
        
        /// <summary>
        /// attempt counts failed runs. While it is below maxCountAttempts, the full sequence
        /// restarts from the version check; at or above it, the error popup is shown for lastError.
        /// </summary>
        private static void Init(int attempt = 0, Exception lastError = null)
        {
            // Disposes the earlier run's subscription so that it stops before a new chain starts.
            RichRx.DisposeSafe(initedObservableSubscriprion);
            initedObservableSubscriprion = null;
            
            if (attempt < maxCountAttempts)
            {
                Exception exception = null;
                animator.ResetAll();
                animator.AddPart(1f, "CheckVersion");
                animator.AddPart(1f, "Authorization");
                animator.AddPart(1f, "LoadSettings");
                animator.AddPart(1f, "InitDataAsync");
                animator.AddPart(1f, "LoadSkins");
                
                var currentChain = NavigateToMenuIfNeeded();
                // Each step runs only if the previous one gave a usable value (true, or non-null)
                // and no error was recorded. Otherwise ContinueWithoutException substitutes a
                // Throw, so the run ends in the error handler below.
                initedObservableSubscriprion = CanWorkWithVersion()
                    .ContinueWith(x => ContinueWithoutException(() => x && exception == null, AuthorizationManager.Instance.Authorize()))
                    .ContinueWith(x => ContinueWithoutException(() => x != null && exception == null, MetaSettings.InitDataAsync(x)))
                    .ContinueWith(x => ContinueWithoutException(() => x != null && exception == null, MetaManager.Instance.InitDataAsync(x)))
                    .ContinueWith(x => ContinueWithoutException(() => x != null && exception == null, CustomizationManager.Instance.InitAsync()))
                    .DoOnCompleted(() =>
                    {
                        CompletedWithoutException(() => exception == null, () =>
                        {
                            ShopManager.Instance.Init();
                        });
                    })
                    .ContinueWith(x => ContinueWithoutException(() => exception == null, currentChain))
                    .Subscribe(
                        WxLogger.Info, 
                        ex =>
                        {
                            exception = ex;
                            WxLogger.Err(ex);
                            // Attempts 0, 1 and 2 each retry on failure; after the third failure
                            // this call is Init(3), which takes the popup branch.
                            Init(++attempt, exception);
                        });
            }
            else if (attempt >= maxCountAttempts)
            {
                RootErrorPopupPresenter.CustomizePopupForException(lastError, () =>
                {
                    // In the popup branch attempt is 3, so retry runs Init(2): one more run, and
                    // if that fails, Init(3) shows the popup again.
                    Init(--attempt);
                });
            }
        }

        private static IObservable<T> ContinueWithoutException<T>(Func<bool> condition, IObservable<T> observable)
        {
            // Returns the given step when the condition holds, otherwise Observable.Throw with a
            // null exception, so the chain goes to its error path instead of running later steps.
            return condition != null && condition() ? observable : Observable.Throw<T>(null);
        }
        
        private static void CompletedWithoutException(Func<bool> condition, Action observable)
        {
            if (condition != null && condition() && observable != null)
            {
                observable();
            }
        }
        
        /// <summary>
        /// The chain is cached in navigateChain so retries reuse it. Only the first initialization
        /// builds the Menu scene load, and that load's completion clears the cache; otherwise
        /// Return(null) is cached, which adds no navigation.
        /// </summary>
        private static IObservable<AsyncOperation> NavigateToMenuIfNeeded(bool resetProgress = false)
        {
            if (navigateChain == null)
            {
                var chain = Observable.Return<AsyncOperation>(null); 
                
                if (firstInitialization)
                {
                    firstInitialization = false;
                    
                    chain = NavigationManager.Instance.LoadSceneObservable(WxScene.Menu, animator, true, resetProgress)
                        .DoOnCompleted(() =>
                        {
                            instance.SubscribeSartLoadingScene();
                        })
                        
                        .DoOnCompleted(() => { navigateChain = null; });
                }
                
                navigateChain = chain;
            }
            return navigateChain;
        }
        
        private void SubscribeSartLoadingScene()
        {
            // Turns the StartedLoadingScene event into an observable whose subscription AddTo ties
            // to this component's lifetime.
            Observable.FromEvent<WxScene>(x => NavigationManager.Instance.StartedLoadingScene += x, 
                    x => NavigationManager.Instance.StartedLoadingScene -= x)
                .FireAndForget()
                .AddTo(this);
        }
        
        private static IObservable<bool> CanWorkWithVersion()
        {
            var version = "0.10.4-104 (Android)";
            var correctVersion = version;
            // Cuts the label at the first whitespace: "0.10.4-104 (Android)" becomes "0.10.4-104"
            // before it is sent with the version request.
            correctVersion = new string(correctVersion.TakeWhile(x => !Char.IsWhiteSpace(x)).ToArray());

            return Executor.Execute(new Net.Http.Requests.Util.GetVersionRequest(correctVersion), false)
                .Select(wrapper =>
                {
                    if (wrapper.IsEmpty())
                    {
                        return false;
                    }
                    
                    var result = System.Text.Encoding.UTF8.GetString(wrapper.Bytes);
                    bool canWorkWithVersion;
                    // An empty response gives false and so a retry. A body parsing to false throws
                    // InvalidVersionException. An unparsable body leaves canWorkWithVersion false,
                    // which also retries.
                    if (bool.TryParse(result, out canWorkWithVersion) && !canWorkWithVersion)
                    {
                        throw new InvalidVersionException();
                    }

                    return canWorkWithVersion;
                });
        }
    }
}
