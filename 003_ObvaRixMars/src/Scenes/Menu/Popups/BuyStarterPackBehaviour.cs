/*
 * Shows a starter-pack offer popup and reports the player's choice to the caller as an observable
 * of bool. BuyStarterpack drops any earlier choice stream, fills in the price, opens the popup and
 * returns a fresh Subject. The buy button pushes true and any close button pushes false, each
 * followed by Close, which drops the stream again. Any change to the shop's offers also closes the
 * popup.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Popups {
    public class BuyStarterPackBehaviour : UiNavogationItemBehaviour {
        [SerializeField]
        private Button[] closeButtons;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Text   costText;

        private Subject<bool> subjectButtonsHandler;

        private IDisposable gettingPrice;

        private void Awake() {
            buyButton
                .OnClickAsObservable()
                .Subscribe(_ => { BuyButtonHandle(); });
            foreach ( var b in closeButtons ) {
                b.OnClickAsObservable()
                    .Subscribe(_ => { CloseButtonHandle(); });
            }
            
            ShopManager.Instance.ShopData.OnPropertyChanges(x => x.Offers, x => x.Offers)
                .Subscribe(x => { 
                    Close();
                })
                .AddTo(this);
        }


        private void OnDestroy() {
            FinishedHandleButtons();
        }

        /// <summary>
        /// The returned stream is replaced on every call, so only the latest caller hears the
        /// player's choice.
        /// </summary>
        public IObservable<bool> BuyStarterpack(OfferDef offer) {
            FinishedHandleButtons();

            UpdateViews(offer);

            Open();

            subjectButtonsHandler = new Subject<bool>();
            return subjectButtonsHandler;
        }

        public override void Close() {
            base.Close();
            FinishedHandleButtons();
        }

        private void BuyButtonHandle() {
            // With no pending request, the click does nothing at all, not even closing the popup.
            if ( subjectButtonsHandler != null ) {
                subjectButtonsHandler.OnNext(true);
                Close();
            }
        }

        private void CloseButtonHandle() {
            if ( subjectButtonsHandler != null ) {
                subjectButtonsHandler.OnNext(false);
                Close();
            }
        }

        private void UpdateViews(OfferDef offer) {
            // A fallback price shows at once, taken from the linked action if there is one and
            // otherwise from the offer itself; for example, a cost of 4.5 shows as $4.50.
            costText.text = string.Format("${0:0.00}", offer.Action?.Cost ?? offer.Cost);
            gettingPrice?.DisposeSafe();

            // The store's price string replaces the fallback when it arrives, after the previous
            // lookup's subscription has been disposed. A null result, or a text field that no
            // longer exists, is skipped.
            gettingPrice = Store.GetProductPrice(offer.Action?.Name ?? offer.Name).Subscribe(x => {
                if (costText != null && x != null)
                    costText.text = x;
            },
            ex => WxLogger.Err(ex)).AddTo(this);
        }

        private void FinishedHandleButtons() {
            subjectButtonsHandler.DisposeSafe();
            subjectButtonsHandler = null;
        }
    }
}
