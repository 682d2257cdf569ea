/*
 * Popup that tells the player they lack a currency and offers a trip to the shop. GoToShop
 * switches the visible art to the given currency type, opens the popup and hands back a new
 * Subject. The shop button pushes true and the close buttons push false; both then call Close,
 * which disposes the stream. Calling GoToShop again discards the stream from the previous call
 * before it makes a new one.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Popups {
    public class NeedMoreCurrencyPopupBehaviour : UiNavogationItemBehaviour {
        [Serializable]
        private class TypeObject {
            [UsedImplicitly]
            public ProductType    Type;
            [UsedImplicitly]
            public GameObject[] Objects;
        }

        [SerializeField]
        private TypeObject[] typeObjects;

        [Header("Buttons")]
        [SerializeField]
        private Button goToShopButton;

        [SerializeField]
        private Button[] closePopupButtons;

        private ProductType currentcyType;

        /// <summary>
        /// Setting this property also refreshes which objects are shown, so assigning it is enough
        /// to switch the art.
        /// </summary>
        private ProductType CurrentcyType {
            get { return currentcyType; }
            set {
                currentcyType = value;
                UpdateCurrencyType(value);
            }
        }

        private Subject<bool> subjectButtonsHandler;
        
        
        private void  Awake() {
            goToShopButton.OnClickAsObservable()
                .Subscribe(GoToShopHandle)
                .AddTo(this);
            foreach ( var button in closePopupButtons ) {
                button.OnClickAsObservable()
                    .Subscribe(CloseButtonHandle)
                    .AddTo(this);
            }
        }

        private void OnDestroy() {
            FinishedHandleButtons();
        }

        public override void Close() {
            base.Close();
            FinishedHandleButtons();
        }
        
        public IObservable<bool> GoToShop(ProductType currencyType) {
            CurrentcyType = currencyType;

            Open();

            FinishedHandleButtons();

            subjectButtonsHandler = new Subject<bool>();
            return subjectButtonsHandler;
        }

        private void GoToShopHandle(Unit a) {
            // The popup closes even when no caller is waiting for an answer.
            if ( subjectButtonsHandler != null ) {
                subjectButtonsHandler.OnNext(true);
            }
            
            Close();
        }

        private void CloseButtonHandle(Unit a) {
            if ( subjectButtonsHandler != null ) {
                subjectButtonsHandler.OnNext(false);
            }

            Close();
        }


        /// <summary>
        /// Hides the objects of every other type first and only then shows those of the chosen
        /// type, so an object listed under both ends up visible. For example, with type A chosen,
        /// an object shared by the A and B entries is switched off and then back on.
        /// </summary>
        private void UpdateCurrencyType(ProductType value) {
            typeObjects
                .Where(x => x.Type != value)
                .SelectMany(x => x.Objects)
                .ToList()
                .ForEach(x => x.gameObject.SetActive(false));
            typeObjects
                .Where(x => x.Type == value)
                .SelectMany(x => x.Objects)
                .ToList()
                .ForEach(x => x.gameObject.SetActive(true));
        }

        /// <summary>
        /// Runs on each Close, on destroy and before each new request.
        /// </summary>
        private void FinishedHandleButtons() {
            subjectButtonsHandler.DisposeSafe();
            subjectButtonsHandler = null;
        }
    }
}
