/*
 * Starts matchmaking from the menu and moves to the Hive scene once a match is found. A press of
 * the play button runs these steps in order: an optional prompt about empty blueprint slots, the
 * tutorial on first play, a solo or coop choice, then the search through SearchMatchManager. The
 * search shows a processing view, and its FindGameViewBehaviour gets a wait estimate from
 * MatchSettingsManagerBehaviour. Coop searches can also start from outside by match id or by party
 * invite. Success stores the hive locally and changes scene; failure restarts the friend monitor
 * and may show a popup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniUnit = UniRx.Unit;
using UniRx;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http.Requests;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Util;

using Object = UnityEngine.Object;
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    using Hive = ObvaRix.Mars.Engine.Models.Hive;
    public class SearchMatchBehaviour : MonoBehaviour
    {
        [SerializeField] private Button playGameButton;
        [SerializeField] private MatchButtonModeBehaviour modeBehaviour;
        [SerializeField] private UiNavogationItemBehaviour slotsPanelItem;
        [SerializeField] private SelectCoopModeBehaviour coopModeSelector;
        
        public static SearchMatchBehaviour Instance { get; private set; }
        
        /// <summary>
        /// Subscription of the current search; dropped when the manager reports Idle.
        /// </summary>
        IDisposable searchingDisposable;
        
        private void Awake()
        {
            Instance = this;
            playGameButton.OnClickAsObservable().Subscribe(_ => PlayGame()).AddTo(this);
            // Keeps the mode last picked on the mode button, which PlayGame reads.
            modeBehaviour.UpdatedState.Subscribe(mode => matchMode = mode).AddTo(this);
            
            SearchMatchManager.Instance.SearchingStateObservable.Subscribe(UpdateStateSearching).AddTo(this);
        }
        
        private MatchMode matchMode;
        private void PlayGame()
        {
            var searchMan = SearchMatchManager.Instance;            
            // A new search may start only from an idle manager; in any other state the press does
            // nothing.
            if (searchMan.SearchingState == SearchMatchManager.SearchState.Idle)
            {
                int countShowTakeMoreDrawings = PrefsStorage.Instance.CountShowTakeMoreDrawingsToday;
                bool equalActiveBlueprintsAsUsed = PlayerPreferencesManager.Instance.PlayerPreferences.SlotsIds.Any(x => null == x);
                int currentCount = MetaManager.Instance.MetaData.Cards.Count();

                // The prompt appears only when the player owns at least four cards, at least one
                // slot is empty, and the stored counter is below three. Example: 6 cards, one null
                // slot and a counter of 2 show the prompt and raise the counter to 3, so later
                // presses skip it. Choosing Yes opens the slots panel instead of searching; the
                // other outcome continues to ShowTutorIfNeeded.
                if (currentCount >= 4 && equalActiveBlueprintsAsUsed && countShowTakeMoreDrawings < 3)
                {
                    PrefsStorage.Instance.CountShowTakeMoreDrawingsToday++;
                    RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Menu, popup =>
                        {
                            popup.BodyText = "You took less than 4 drawings into battle. Do you want to take more drawings?".GetString();
                            popup.TitleText = "Take more drawings?".GetString().ToUpper();
                            popup.InitButtons(new[] {"Yes".GetString().ToUpper(), "No".GetString().ToUpper()});
                        },
                        "Yes".GetString().ToUpper(), () => { slotsPanelItem.Open(); },
                        () => { ShowTutorIfNeeded(matchMode); }
                    );
                }
                else
                {
                    ShowTutorIfNeeded(matchMode);
                }
            }
        }

        private void UpdateStateSearching(SearchMatchManager.SearchState searchState)
        {
            // On return to Idle, the search subscription is dropped and the processing view
            // hidden.
            if(searchState == SearchMatchManager.SearchState.Idle)
            {
                searchingDisposable.DisposeSafe();
                searchingDisposable = null;    
                SharedUiPresenterBehaviour.HideProcessing(WxScene.Menu, true);
            }
        }

        public void SearchCoopMatch(string idMatch)
        {
            // The friend monitor loop is stopped for the search; HandlingSearchError starts it
            // again.
            FriendMonitorBehaviour.Instance.StopLoop();
            var searchMan = SearchMatchManager.Instance;
            if (searchMan.SearchingState == SearchMatchManager.SearchState.Idle)
            {
                // Joins a coop search by match id; the processing view uses the Duo wait settings.
                searchingDisposable = searchMan.WaitSearchingMatch(idMatch).ToShowPocessView(WxScene.Menu, o => ShowProcessingViewWithMessage(o, MatchMode.Duo), true)
                .Subscribe(hiveResult => LoadHive(hiveResult.Hive, hiveResult.Settings), HandlingSearchError);
            }
        }
        
        public void SearchCoopMatch(PartyInvite party, Action completedAction)
        {
            FriendMonitorBehaviour.Instance.StopLoop();
            var searchMan = SearchMatchManager.Instance;
            if (searchMan.SearchingState == SearchMatchManager.SearchState.Idle)
            {
                // completedAction runs only when the search completes without an error.
                searchingDisposable = searchMan.FindMach(party)
                    .ToShowPocessView(WxScene.Menu, o => ShowProcessingViewWithMessage(o, MatchMode.Duo), true)
                    .Subscribe(hiveResult => LoadHive(hiveResult.Hive, hiveResult.Settings), HandlingSearchError, completedAction);
            }
        }
        
        private void ShowTutorIfNeeded(MatchMode mode)
        {
            // On first play, the tutorial is shown first. Each value it emits continues to
            // CheckMode and sets DidShowTutor, so later presses skip the tutorial.
            if(!PrefsStorage.Instance.DidShowTutor) {
                RootMenuNavigationBehaviour.Instance.TutorialBehaviour.ShowTutorial().Subscribe(_ => {
                    CheckMode(mode);
                    PrefsStorage.Instance.DidShowTutor = true; 
                }) ;
                return;
            }
            CheckMode(mode);
        }
        
        private void CheckMode(MatchMode mode)
        {   
            if (mode == MatchMode.Solo)
            {
                SearchMatch(mode);
                return;
            }
            // Coop asks the player first. A null answer aborts, true starts the Duo search, and
            // false opens the friends screen instead.
            coopModeSelector.StartGameWithOutFriend().Subscribe(isRandom =>
            {
                if(!isRandom.HasValue)
                {
                    return;
                }
                if(isRandom.Value)
                {
                    SearchMatch(mode);
                    return;
                }
                RootMenuNavigationBehaviour.Instance.FriendsItem.Open();
            });            
        }

        private void SearchMatch(MatchMode mode)
        {
            FriendMonitorBehaviour.Instance.StopLoop();
            var searchMan = SearchMatchManager.Instance;            
            
            if (searchMan.SearchingState == SearchMatchManager.SearchState.Idle)
            {
                searchingDisposable = searchMan.FindMach(mode).ToShowPocessView(WxScene.Menu, o => ShowProcessingViewWithMessage(o, mode), true)
                .Subscribe(hiveResult => LoadHive(hiveResult.Hive, hiveResult.Settings), HandlingSearchError);
            }
        }

        private void LoadHive(Hive hive, SettingsDef settingsDef)
        {
            var playerId = AuthorizationManager.Instance.CurrentAccount.Id;
            var localSave = SimpleStorage.Instance;
            // First throws if the hive has no actor with the current account id, which ends
            // LoadHive before storage is changed.
            var actor = hive.Actors.First(a => a.Id == playerId);
            // The hive, its settings and the player's identity are stored before the scene load
            // begins.
            localSave.Db = new Db(hive, settingsDef);
            localSave.LocalIdentity = actor.Identity;            
            WxDebug.Apply(() =>
            {
                WxLogger.Info("hive: " + hive.AsJsonStringUnsafe(Newtonsoft.Json.Formatting.None));
                WxLogger.Info("settings: " + settingsDef.AsJsonStringUnsafe(Newtonsoft.Json.Formatting.None));
            });
            AnalyticsWrapper.LogStartLoading(SearchMatchManager.Instance.FindingMatchMode, SearchMatchManager.Instance.IsRandomCoop);
            // Legacy devices load the Hive scene with LoadSceneSync; all others call LoadScene.
            if (RichUnity.IsLegacyDevice())
            {
                NavigationManager.Instance.LoadSceneSync(WxScene.Hive);
            }
            else
            {
                NavigationManager.Instance.LoadScene(WxScene.Hive);
            }
        }

        private void HandlingSearchError(Exception ex)
        {
            FriendMonitorBehaviour.Instance.StartLoop();
            AnalyticsWrapper.LogErrorQueue(SearchMatchManager.Instance.FindingMatchMode, SearchMatchManager.Instance.IsRandomCoop);
            // Cancellation gets no popup and a not-found result gets a fixed message. Any other
            // exception type gets only the friend loop restart and the analytics event above.
            switch (ex)
            {
                case CanceledSearchingMatchException _:
                    // не обробляємо
                    break;
                case MatchCantFoundException _:
                    var title = "Blahhhh".GetString();
                    var descr = "We're in beta test and there not enough players online to create a game. Call your friends or try again. Sorry :-/".GetString();
                    ShowErrorPopup(new Exception(descr), descr , title);
                    break;
            }
        }

        
        private void ShowProcessingViewWithMessage(GameObject processingView, MatchMode mMode)
        {
            // The processing view may be null or may lack FindGameViewBehaviour; in either case no
            // estimate is shown.
            var timerLabel = processingView != null ? processingView.GetComponent<FindGameViewBehaviour>() : null;
            if(timerLabel != null && MatchSettingsManagerBehaviour.Instance != null && MatchSettingsManagerBehaviour.Instance.LastValue != null)
            {
                // Runs only once LastValue is set; before the first settings poll completes the
                // timer label is not started.
                var set = MatchSettingsManagerBehaviour.Instance.LastValue.GetSettings(mMode);
                // long.MaxValue is passed both as the timer maximum and as the total, so the label
                // shows elapsed time rather than a countdown.
                timerLabel.ShowApproximate(set.SearchTime, long.MaxValue, timeLeft => GetFormatWhateTime(timeLeft, long.MaxValue));
            }
        }
        
        /// <summary>
        /// Elapsed time is allTime minus timeLeft. For example, allTime 100 and timeLeft 40 give
        /// 60, which Strings.GetEstimateTime formats after the upper-cased prefix.
        /// </summary>
        private static string GetFormatWhateTime(long timeLeft, long allTime)
        {
            return string.Format( "{0} {1}", "Waiting for other players:".GetString().ToUpper(), Strings.GetEstimateTime(allTime - timeLeft) );
        }
        
        
        private void ShowErrorPopup(Exception ex, string message = null, string title = null)
        {
            // A given message or title overrides the body (Item2) or title (Item1) from
            // GetTextForPopup. The chosen body is also sent to analytics, and the popup observable
            // is subscribed with no handlers.
            var text = ex.GetTextForPopup();
            AnalyticsWrapper.LogError(message ?? text.Item2);
            RxSharedUIPresenter.PopupObservable.ShowError(WxScene.Menu, title ?? text.Item1.ToUpper(), message ?? text.Item2).Subscribe();
        }
    }
}
