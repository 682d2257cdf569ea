/*
 * Shows the starter-pack offer from the shop data and hides this button when no offer named
 * "starterPack1" exists. ActionsUpdated runs on each offer update. It stops the running countdown,
 * then fills the regular and sale price labels and starts a new countdown for the sale. Each label
 * first shows the configured cost. The store's localized price replaces it when that price
 * arrives. The price subscriptions and the timer are kept in fields so the next update can dispose
 * them before creating new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Shop.ShopDataBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class StarterPackButtonBehaviour : ShopDataReflectorBehaviour
    {
        [SerializeField] private Text waitTimeText;
        [SerializeField] private GameObject timerWorkLayout;
        [SerializeField] private GameObject timeOutLayout;
        [SerializeField] private Text[] pricesWithOutSale;
        [SerializeField] private Text[] pricesWithSale;

        /// <summary>
        /// Countdown subscription; it is replaced on every offer update and disposed by ResetTimer
        /// or when the sale ends.
        /// </summary>
        private IDisposable timer;
        /// <summary>
        /// Number of one-second ticks since the countdown started; each tick takes 1000 from the
        /// offer's TimeLeft.
        /// </summary>
        private long timerTick = 0;
        /// <summary>
        /// Pending store price requests from the latest UpdatePriceText call, disposed together on
        /// the next call.
        /// </summary>
        private readonly List<IDisposable> gettingPriceDisposable = new List<IDisposable>();

        void Start()
        {
            // Offers are read from the shop data, and ActionsUpdated is the callback for their
            // changes.
            Init(x => x.Offers, x => x.Offers, ActionsUpdated);
        }

        private void ActionsUpdated(OfferDef[] offers)
        {
            // Stops the previous countdown before a new one may start, so two timers never tick on
            // the same label.
            ResetTimer();

            var starterpack = offers?.FirstOrDefault(x => "starterPack1".Equals(x.Name));
            if (starterpack != null)
            {
                gameObject.SetActive(true);
                UpdatePriceText(starterpack);
                AddedTimer(starterpack);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void UpdatePriceText(OfferDef starterpack)
        {
            // Drops unfinished price requests for the previous offer so a late reply cannot
            // overwrite labels for the new one.
            ClearGettingPrice();

            foreach (var text in pricesWithOutSale)
            {
                var localTextPrice = text;
                // Shows the configured cost at once, so the label is filled even if the store
                // never answers.
                text.text = starterpack.Currency.GetPriceLabel(starterpack.Cost);

                var gettingDispose = Store.GetProductPrice(starterpack.Name)
                    .Subscribe(
                        x =>
                        {
                            // A null store price keeps the configured label; errors are only
                            // logged.
                            if (localTextPrice != null && x != null)
                            {
                                localTextPrice.text = x;
                            }
                        },
                        ex => { WxLogger.Err(ex); });

                gettingPriceDisposable.Add(gettingDispose);
            }

            // Sale prices are filled only when the offer has an Action; otherwise the sale labels
            // keep their previous text.
            if (starterpack.Action != null)
            {
                foreach (var text in pricesWithSale)
                {
                    var localTextPrice = text;
                    text.text = starterpack.Currency.GetPriceLabel(starterpack.Action.Cost);

                    var gettingDispose = Store.GetProductPrice(starterpack.Action.Name)
                        .Subscribe(
                            x =>
                            {
                                if (localTextPrice != null && x != null)
                                {
                                    localTextPrice.text = x;
                                }
                            },
                            ex => { WxLogger.Err(ex); });

                    gettingPriceDisposable.Add(gettingDispose);
                }
            }
        }

        private void AddedTimer(OfferDef starterpack)
        {
            // A null or non-positive TimeLeft counts as already expired and goes straight to the
            // timed-out layout.
            if (starterpack.Action != null && (starterpack.Action.TimeLeft ?? 0) > 0)
            {
                TimeIn();

                // The first text is written here because the first tick arrives only after one
                // second.
                waitTimeText.text = Mars.Settings.Strings.StarterpackProccesingTime(starterpack.Action.TimeLeft ?? 0);

                // Fires roughly once per second, and AddTo(this) also ends it when this component
                // is destroyed.
                timer = Observable.Timer(TimeSpan.FromSeconds(1)).Repeat().SubscribeOnMainThread()
                    .Subscribe(x => { TimerTick(starterpack); }).AddTo(this);
            }
            else
            {
                TimeOut();
            }
        }

        void TimerTick(OfferDef starterpack)
        {
            if (starterpack.Action.TimeLeft.HasValue)
            {
                timerTick += 1;

                // Example: TimeLeft 2500 gives 1500 after tick 1 and 500 after tick 2. Tick 3
                // gives -500, which switches to the timed-out layout and stops the timer.
                var timeLeft = starterpack.Action.TimeLeft.Value - timerTick * 1000;

                if (timeLeft > 0)
                {
                    waitTimeText.text = Mars.Settings.Strings.StarterpackProccesingTime(timeLeft);
                }
                else
                {
                    TimeOut();
                    ResetTimer();
                }
            }
        }

        private void TimeIn()
        {
            timerWorkLayout.gameObject.SetActive(true);
            timeOutLayout.gameObject.SetActive(false);
        }

        private void TimeOut()
        {
            timerWorkLayout.gameObject.SetActive(false);
            timeOutLayout.gameObject.SetActive(true);
        }

        private void ResetTimer()
        {
            RichRx.DisposeSafe(timer);
            timerTick = 0;
        }

        private void ClearGettingPrice()
        {
            foreach (var dispose in gettingPriceDisposable)
            {
                RichRx.DisposeSafe(dispose);
            }

            gettingPriceDisposable.Clear();
        }
    }
}
