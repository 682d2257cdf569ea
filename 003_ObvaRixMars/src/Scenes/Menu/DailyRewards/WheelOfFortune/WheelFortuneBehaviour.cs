/*
 * Drives the wheel-of-fortune panel: it fills the slot icons, spins the wheel, shows the won
 * reward, offers ad-paid respins and claims the reward. A tap starts WheelAnimatingBehaviour and
 * requests a result with GetTwistWheel, and the result's item Position becomes the stop target.
 * When the stop observable completes, the reward view appears, with an ad button while fewer than
 * three ads were watched and an ad is ready. A fully watched ad triggers another Spin, and
 * Continue posts the held result with PostWheelReward, then closes the panel and updates meta
 * data. UpdateViewsForState maps each State value to the layouts and buttons that are visible.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.DailyRewards;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;


namespace ObvaRix.Mars.Scenes.Menu.DailyRewards.WheelOfFortune
{
    public class WheelFortuneBehaviour : UiNavogationItemsBehaviour
    {
        [SerializeField]
        private Image[] itemImages;

        [SerializeField]
        private GameObject tapToSpinLayout;

        [SerializeField]
        private Text tapToSpinText;

        [SerializeField]
        private Button tapToSpinButton;

        [SerializeField]
        private GameObject youWonLayout;

        [SerializeField]
        private Text wonItemText;

        [SerializeField]
        private GameObject adButtonLayout;

        [SerializeField]
        private Button adButton;

        [SerializeField]
        private Button continueButton;

        [SerializeField]
        private Button centerContinueButton;

        [SerializeField]
        private WheelAnimatingBehaviour wheelAnimatingBehaviour;

        /// <summary>
        /// Items sorted by Position, kept from the last successful SetItems call.
        /// </summary>
        private WheelItem[] lastItems;

        /// <summary>
        /// Ads watched for extra spins since the wheel was last closed; reaching three ends the
        /// offer.
        /// </summary>
        private int watchedAd = 0;
        /// <summary>
        /// Set only by ShowAd, so ShowedAd ignores ad results started elsewhere.
        /// </summary>
        private bool startShowingAd = false;

        /// <summary>
        /// Latest server result; Continue does nothing until one has arrived.
        /// </summary>
        private TwistWheelDef currentResult;

        [UsedImplicitly]
        private void Awake()
        {
            // Every subscription uses AddTo(this), so it is disposed together with this component.
            this.tapToSpinButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                    this.Spin();
                }).AddTo(this);

            this.adButton.OnClickAsObservable()
                .Subscribe(_ => this.ShowAd()).AddTo(this);

            this.continueButton.OnClickAsObservable()
                .Subscribe(_ => this.Continue()).AddTo(this);

            this.centerContinueButton.OnClickAsObservable()
                .Subscribe(_ => this.Continue()).AddTo(this);
        }

        [UsedImplicitly]
        private void Start()
        {
            UnityAdsBehaviour.Instance.ShowListener.Subscribe(this.ShowedAd).AddTo(this);
            this.tapToSpinText.text = @_.GetString("Tap to Spin").ToUpper();
        }

        public void SetItems(WheelItem[] items)
        {
            // Null or empty input keeps the previous items and view state.
            if (items.IsNullOrEmpty())
            {
                return;
            }

            this.lastItems = items;
            // The view is reset even when the count check below fails, which then leaves the icons
            // unchanged.
            this.UpdateViewsForState(State.ReadyToSpin);

            if (items.Length != this.itemImages.Length)
            {
                WxLogger.Err("WheelFortune items can't visible");
                return;
            }

            // Sorting makes itemImages[i] show the item with the i-th smallest Position.
            this.lastItems = this.lastItems.OrderBy(x => x.Position).ToArray();

            for (int i = 0; i < this.itemImages.Length; i++)
            {
                this.itemImages[i].sprite = MenuItemStorageBehaviour.Instance.GetWheelItemIcon(this.lastItems[i]);
            }
        }

        private void Spin()
        {
            // The wheel starts spinning before the server answers and holds full speed until
            // SetRevardItem gives it a target.
            this.UpdateViewsForState(State.Animating);
            this.wheelAnimatingBehaviour.StartAnimating();

            // On failure the wheel is reset and the spin button shown again, so the player can
            // retry.
            Executor.Execute(new GetTwistWheel()).Subscribe(this.SetRevardItem, ex =>
            {
                WxLogger.Err(ex);
                this.UpdateViewsForState(State.ReadyToSpin);
                this.wheelAnimatingBehaviour.RestetWheel();
            }).AddTo(this);
        }

        private void SetRevardItem(TwistWheelDef twistWheelResult)
        {
            this.currentResult = twistWheelResult;
            this.wonItemText.text = twistWheelResult.Item.GetWonText();

            AnalyticsWrapper.LogSpinWheelDailyReward(twistWheelResult);

            // Completion of the stop observable, not its value, triggers FinishedAnimation, since
            // the subject emits and completes once the wheel halts.
            this.wheelAnimatingBehaviour.StopAnimationgOnIndex(twistWheelResult.Item.Position)
                    .Subscribe(_ => { }, ex =>
                    {
                        WxLogger.Err(ex);
                    }, () => this.FinishedAnimation())
                    .AddTo(this);
        }

        private void FinishedAnimation()
        {
            // The ad offer needs both fewer than three watched ads and a ready ad; otherwise only
            // the centred continue button is shown.
            if (this.watchedAd < 3 && UnityAdsBehaviour.Instance.Ready)
            {
                this.UpdateViewsForState(State.HaveRevardCanWhachAd);
            }
            else
            {
                this.UpdateViewsForState(State.HaveRevard);
            }
        }

        private void Continue()
        {
            if (this.currentResult != null)
            {
                Executor.Execute(new PostWheelReward(this.currentResult)).Subscribe(x =>
                {
                    // Fired without waiting; its failure is only logged as a warning and does not
                    // hold up closing.
                    Executor.Execute(new GetUseRevard()).Subscribe(_ => { }, WxLogger.Warn);

                    AnalyticsWrapper.LogGetWheelDailyReward(x);
                    this.CloseWheel();
                    MetaManager.Instance.MetaData.UpdateValue(x);
                }, ex =>
                {
                    WxLogger.Err(ex);
                    // On failure the reward view is shown again when a result is held, letting the
                    // player press Continue once more.
                    if (this.currentResult == null)
                    {
                        this.UpdateViewsForState(State.ReadyToSpin);
                        this.wheelAnimatingBehaviour.RestetWheel();
                    }
                    else
                    {
                        this.FinishedAnimation();
                    }
                }).AddTo(this);
            }
        }

        private void CloseWheel()
        {
            this.Close();
            // Resetting the count gives the next opening three ad spins again.
            this.watchedAd = 0;
            this.UpdateViewsForState(State.ReadyToSpin);
        }

        private void ShowedAd(bool isWatchedAd)
        {
            if (this.startShowingAd)
            {
                // A fully watched ad grants another spin and a fresh server result; a skipped one
                // returns to the reward view with the ad offer.
                if (isWatchedAd)
                {
                    this.watchedAd++;
                    this.Spin();
                }
                else
                {
                    this.UpdateViewsForState(State.HaveRevardCanWhachAd);
                }

                // Cleared in both cases, so later ad events are ignored until ShowAd runs again.
                this.startShowingAd = false;
            }
        }

        private void ShowAd()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            this.startShowingAd = true;
            UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.Fortune);
        }

        private void UpdateViewsForState(State state)
        {
            // The two continue buttons are toggled only in the reward states; ReadyToSpin and
            // Animating leave them as last set.
            switch (state)
            {
                case State.ReadyToSpin:
                    this.tapToSpinLayout.SetActive(true);
                    this.youWonLayout.SetActive(false);
                    this.adButtonLayout.SetActive(false);
                    break;
                case State.Animating:
                    this.tapToSpinLayout.SetActive(false);
                    this.youWonLayout.SetActive(false);
                    this.adButtonLayout.SetActive(false);
                    break;
                case State.HaveRevardCanWhachAd:
                    this.centerContinueButton.gameObject.SetActive(false);
                    this.tapToSpinLayout.SetActive(false);
                    this.youWonLayout.SetActive(true);
                    this.adButtonLayout.SetActive(true);
                    this.continueButton.gameObject.SetActive(true);
                    break;
                case State.HaveRevard:
                    this.centerContinueButton.gameObject.SetActive(true);
                    this.continueButton.gameObject.SetActive(false);
                    this.tapToSpinLayout.SetActive(false);
                    this.youWonLayout.SetActive(true);
                    this.adButtonLayout.SetActive(false);
                    break;
            }
        }

        private enum State
        {
            ReadyToSpin,
            Animating,
            HaveRevardCanWhachAd,
            HaveRevard
        }
    }
}
