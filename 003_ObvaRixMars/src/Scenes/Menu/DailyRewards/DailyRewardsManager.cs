/*
 * Loads daily reward state from the server, decides whether to show the popup, and claims rewards.
 * The workingDisposible handle marks a request in flight. While it is set, GetRevardIfPosible
 * returns true at once, so clicks during a load or a claim start nothing new. Loaded data is kept
 * in lastDailyRewardsData, which the claim path searches for a gift to take. A wheel gift closes
 * the popup and opens the wheel; any other gift posts a claim. After a claim completes, the data
 * is reloaded, which can reopen the popup.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.DailyRewards;
using ObvaRix.Mars.Scenes.Menu.DailyRewards.WheelOfFortune;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards
{
    public class DailyRewardsManager : MonoBehaviour
    {
        private IDisposable workingDisposible;
        private static DailyRewardsManager instance;
        /// <summary>
        /// The instance is assigned in Awake, so a later Awake replaces an earlier one.
        /// </summary>
        public static DailyRewardsManager Instance => instance;

        [SerializeField] private DailyPopupBehaviour dailyPopupBehaviour;
        [SerializeField] private WheelFortuneBehaviour wheelFortuneBehaviour;

        private DailyRewardsDef lastDailyRewardsData;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            UpdateDailyRewards();
        }

        public void UpdateDailyRewards()
        {
            // AddTo disposes the subscription when this object is destroyed. ToShowPocessView
            // wraps the request for the menu scene.
            workingDisposible = Executor.Execute<DailyRewardsDef>(new GetDailyRewards())
                .ToShowPocessView(WxScene.Menu)
                .Subscribe(x =>
                {
                   // Clearing the handle on a successful load lets claim clicks go through again.
                   workingDisposible.DisposeSafe();
                   workingDisposible = null;
                    ShowDaylyPopupIfNeeded(x);
                }, (Exception ex) => { WxLogger.Err(ex); })
                .AddTo(this);
        }

        /// <summary>
        /// Returns true when the click was handled: a request was pending, the wheel was opened, or
        /// a claim was started. It returns false when there is nothing to take, and the popup then
        /// closes itself.
        /// </summary>
        public bool GetRevardIfPosible()
        {
            if (workingDisposible != null)
            {
                return true;
            }
            // The debug pref picks the first gift not yet taken, ignoring CanTake.
            var debug = PrefsStorage.Instance.DebugDaily;
            var free = debug ? DebuGiftDef() : FreeGift();

            if (free != null)
            {
                if (free.IsWheel)
                {
                    dailyPopupBehaviour.Close();
                    wheelFortuneBehaviour.Open();
                }
                else
                {
                    GetRevard();
                }

                return true;
            }

            return false;
        }

        private GiftDef FreeGift()
        {
            GiftDef free = null;

            // Null entries are skipped. The result is the first takeable gift, or null when the
            // data is missing or has none.
            if (lastDailyRewardsData != null && lastDailyRewardsData.GiftDefs != null)
            {
                if (lastDailyRewardsData.GiftDefs.Any(x => x != null && x.CanTake))
                {
                    free = lastDailyRewardsData.GiftDefs.FirstOrDefault(x => x != null && x.CanTake);
                }
            }

            return free;
        }

        private GiftDef DebuGiftDef()
        {
            GiftDef free = null;

            if (lastDailyRewardsData != null && lastDailyRewardsData.GiftDefs != null)
            {
                if (lastDailyRewardsData.GiftDefs.Any(x => x != null && x.IsTaken == false))
                {
                    free = lastDailyRewardsData.GiftDefs.FirstOrDefault(x => x != null && x.IsTaken == false);
                }
            }

            return free;
        }

        private void GetRevard()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            // Setting the handle here blocks further clicks until the claim completes or fails.
            workingDisposible = Executor.Execute<UseGiftDef>(new GetUseRevard())
                .ToShowPocessView(WxScene.Menu)
                .Subscribe(x =>
                {
                    // Each result is merged into the meta data and logged to analytics.
                    MetaManager.Instance.MetaData.UpdateValue(x);
                    AnalyticsWrapper.LogGetDailyReward(x);

                }, (Exception ex) =>
                {
                    WxLogger.Err(ex);
                    workingDisposible.DisposeSafe();
                    workingDisposible = null;
                    // The Unity null check guards against the popup having been destroyed.
                    if (null != dailyPopupBehaviour && dailyPopupBehaviour.IsOpen)
                    {
                        dailyPopupBehaviour.Close();
                    }
                }, () =>
                {
                    // Refreshing happens only on completion; after an error the handle is cleared
                    // without a refresh.
                    workingDisposible.DisposeSafe();
                    workingDisposible = null;
                    UpdateDailyRewards();
                })
                .AddTo(this);
        }


        private void ShowDaylyPopupIfNeeded(DailyRewardsDef dailyRewardsDef)
        {
            // The previous data is kept only to tell a reload apart from the first load.
            var lastDateTime = lastDailyRewardsData;
            lastDailyRewardsData = dailyRewardsDef;
            if (dailyRewardsDef == null)
            {
                return;
            }
            NotificationsBehaviour.UpdateDailyRevardTime(dailyRewardsDef.LeftTime);

            wheelFortuneBehaviour.SetItems(dailyRewardsDef.WheelItems);

            // Example: a first load in session 1 never shows the popup unless the debug pref is
            // set. A first load in session 2 shows it only when LeftTime is 0 or less. Any reload
            // in session 2 or later shows it whatever LeftTime is.
            if (PrefsStorage.Instance.DebugDaily || ((dailyRewardsDef.LeftTime <= 0 || lastDateTime != null)
                                                     && PrefsStorage.Instance.SessionNumber > 1))
            {
                dailyPopupBehaviour.ShowCurrentRevars(dailyRewardsDef);
            }
        }
    }
}
