using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;
using ObvaRix.Mars.Analytics;

namespace ObvaRix.Mars.Services
{
    /// <summary>
    /// Shows rewarded ads and tells whether each was watched to the end.
    /// </summary>
    public class UnityAdsBehaviour : MonoBehaviour
    {
        public enum AdPlace
        {
            FinishGame,
            BoxOpenning,
            Fortune
        }

        private const string RewardedPlacement = "rewardedVideo";

        /// <summary>
        /// Seconds between two ads that the pacing allows.
        /// </summary>
        [SerializeField]
        private float pacingSeconds = 60f;

        private readonly Subject<bool> showSubject = new Subject<bool>();

        private float lastShownAt = float.MinValue;

        public static UnityAdsBehaviour Instance { get; private set; }

        /// <summary>
        /// True once an ad was watched to the end, false when it was skipped or failed.
        /// </summary>
        public IObservable<bool> ShowListener
        {
            get { return showSubject; }
        }

        public bool Ready
        {
            get { return Advertisement.IsReady(RewardedPlacement); }
        }

        public bool PacingReady
        {
            get { return Ready && Time.time - lastShownAt >= pacingSeconds; }
        }

        public void Show(AdPlace place)
        {
            AnalyticsWrapper.LogStartAd(place);
            Advertisement.Show(RewardedPlacement, new ShowOptions
            {
                resultCallback = result =>
                {
                    var watched = result == ShowResult.Finished;
                    if (watched)
                    {
                        lastShownAt = Time.time;
                        AnalyticsWrapper.LogFinishAd(place);
                    }
                    showSubject.OnNext(watched);
                }
            });
        }

        [UsedImplicitly]
        private void Awake()
        {
            Instance = this;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
