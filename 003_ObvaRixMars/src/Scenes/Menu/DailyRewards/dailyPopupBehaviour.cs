/*
 * Displays the daily reward cells with a countdown and a claim button. ShowCurrentRevars starts
 * the countdown, fills the cells in order and then opens the popup. The button goes to
 * DailyRewardsManager.GetRevardIfPosible, and the popup closes only when the manager reports it
 * did nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards
{
    public class DailyPopupBehaviour : UiNavogationItemsBehaviour
    {
        [SerializeField] private TimerBehaviour timerBehaviour;
        [SerializeField] private Text timerText;
        [SerializeField] private DailyRewardCellBehaviour[] rewards;
        [SerializeField] private Button getRewardButton;

        private void Awake()
        {
            getRewardButton.OnClickAsObservable()
                .Subscribe(_ => { CloseOrGetRevard(); })
                .AddTo(this);
        }

        public void ShowCurrentRevars(DailyRewardsDef dailyRewards)
        {
            if (dailyRewards == null)
            {
                return;
            }
            StartTimerIfNeeded(dailyRewards);
            UpdatedDailyItems(dailyRewards);
            Open();
        }

        private void CloseOrGetRevard()
        {
            if (!DailyRewardsManager.Instance.GetRevardIfPosible())
            {
                Close();
            }
        }

        private void UpdatedDailyItems(DailyRewardsDef dailyRewards)
        {
            var allRevards = dailyRewards.GiftDefs;

            // On a count mismatch, the last rewards.Length gifts are kept. Example: 9 gifts and 7
            // cells show gifts 3 through 9. With fewer gifts than cells the array is unchanged,
            // and the extra cells keep their old gifts.
            if (allRevards.Length != rewards.Length)
            {
                WxLogger.Err($"DailyRevards Length: GiftDefs.Length({allRevards.Length}) != Views.Length({rewards.Length})");
                allRevards = allRevards
                   .Reverse()
                   .Take(rewards.Length)
                   .Reverse()
                   .ToArray();
            }

            var rewardsQueue = new Queue<DailyRewardCellBehaviour>(rewards);

            foreach (var revard in allRevards)
            {
                if (rewardsQueue.Count == 0)
                {
                    break;
                }

                // While the countdown runs, a takeable gift is forced to not takeable. GiftDef is
                // a reference type, so when called from the manager this also changes the data it
                // stored, and its FreeGift then finds nothing.
                if (dailyRewards.LeftTime > 0 && !revard.IsTaken && revard.CanTake)
                {
                    revard.CanTake = false;
                }

                var behaviour = rewardsQueue.Dequeue();
                behaviour.DailyRevard = revard;
            }
        }

        private void StartTimerIfNeeded(DailyRewardsDef dailyRewards)
        {
            if (dailyRewards.LeftTime > 0)
            {
                // When the timer fires, the rewards are reloaded and the label switches to the
                // claim text. UpdateTimerValue formats each tick.
                timerBehaviour
                   .StartTimer(dailyRewards.LeftTime, UpdateTimerValue)
                   .Subscribe(__ =>
                    {
                        DailyRewardsManager.Instance.UpdateDailyRewards();
                        // This guards against the Text having been destroyed before the timer
                        // fires.
                        if (null != timerText)
                        {
                            timerText.text = @_.GetString("Claim your reward!").ToUpper();
                        }
                    }, (Exception ex) => { WxLogger.Err(ex); });
            }
            else
            {
                timerText.text = @_.GetString("Claim your reward!").ToUpper();
            }
        }

        /// <summary>
        /// Takes the remaining milliseconds and returns the localized label followed by the
        /// formatted time left.
        /// </summary>
        private string UpdateTimerValue(long milliseconds)
        {
            var timertext = Strings.GetChestProccesingTime(milliseconds);
            var nextrewars = @_.GetString("Next reward in").ToUpper();
            return $"{nextrewars}: {timertext}";
        }
    }
}
