/*
 * Polls the server for Solo and Duo match settings, keeps the latest pair in LastValue and
 * publishes each one through a static observable. A poll runs on Start and whenever the app
 * resumes from pause. Otherwise it runs LoopTime seconds after the previous poll completes.
 * Disabling the component disposes the pending poll or timer, which stops the loop.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

using UniUnit = UniRx.Unit;
using UniRx;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http.Requests;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting
{
    public class MatchSettingsManagerBehaviour : MonoBehaviour
    {        
        /// <summary>
        /// Delay in seconds between one completed poll and the next.
        /// </summary>
        public const int LoopTime = 180;
        
        /// <summary>
        /// Static, so listeners can subscribe before any instance exists, and the stream outlives
        /// any single instance.
        /// </summary>
        private static readonly Subject<AllMatchSettings> SettingsUpdatedSubject = new Subject<AllMatchSettings>();
        public static MatchSettingsManagerBehaviour Instance { get; private set; }
        public static IObservable<AllMatchSettings> SettingsObservable => SettingsUpdatedSubject;

        public AllMatchSettings LastValue { get; private set; }

        private IDisposable running;

        private void Awake()
        {    
            Instance = this;
        }

        private void Start()
        {
            UpdateSettings();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus) {
                return;
            }
            UpdateSettings();
        }

        private void OnDisable()
        {
            running.DisposeSafe();
        }

        private void UpdateSettings()
        {
            // Disposing first ensures only one poll or scheduled timer is active at a time.
            running.DisposeSafe();
            // Both requests run together, and WhenAll emits their results in argument order, so
            // x[0] is Solo and x[1] is Duo. On error, the failure is logged and the poll restarts
            // at once, with no delay.
            running = Observable.WhenAll(Executor.Execute<MatchSettingsDef>(new GetMatchSettings(MatchMode.Solo), false),
                Executor.Execute<MatchSettingsDef>(new GetMatchSettings(MatchMode.Duo), false)).Subscribe(
                x => {
                    LastValue = new AllMatchSettings {Solo = x[0], Duo = x[1]};
                    SettingsUpdatedSubject.OnNext(LastValue);
                },
                ex => {
                    ex.Err();
                    UpdateSettings();
                },
                () => {
                    running.DisposeSafe();
                    running = Observable.Timer(TimeSpan.FromSeconds(LoopTime)).Subscribe(_ => UpdateSettings());
                }
            );
        }
    }
}
