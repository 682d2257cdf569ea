/*
 * Asks the player to confirm buying a box. BuyBox fills the texts and image from the chosen shop
 * element, opens the popup and returns a fresh subject. The go-to-shop button pushes true and any
 * close button pushes false, and each is followed by Close, which disposes the subject, so a
 * caller gets at most one answer per BuyBox call. A new BuyBox call drops the previous caller's
 * subject before creating its own.
 */
namespace ObvaRix.Mars.Scenes.Menu.Popups
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;
    using ObvaRix.Mars.Models.Shop;
    using ObvaRix.Mars.Navigation.UINavigation;
    using ObvaRix.Mars.Scenes.Menu.Boxes;
    using ObvaRix.Mars.Scenes.SharedElements.Sounds;
    using ObvaRix.Mars.Settings;
    using ObvaRix.Mars.Util;

    public class BuyBoxPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text moneyCounText;

        [SerializeField]
        private Text blueprintCounText;

        [SerializeField]
        private Text uncommonCounText;

        [SerializeField]
        private Text rareCounText;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Image boxImage;

        [Header("Buttons")]

        [SerializeField]
        private Button goToShopButton;

        [SerializeField]
        private Button[] closePopupButtons;

        /// <summary>
        /// Setting BoxType through the property refreshes every text and the image; writing the
        /// field alone does not.
        /// </summary>
        private ShopElementIdentificator boxType;

        /// <summary>
        /// This is null when no BuyBox call is pending, and the button handlers then only close the
        /// popup.
        /// </summary>
        private Subject<bool> subjectButtonsHandler;

        private ShopElementIdentificator BoxType
        {
            get
            {
                return this.boxType;
            }

            set
            {
                this.boxType = value;
                this.UpdateCurrencyType(value);
            }
        }

        private void Awake()
        {
            this.goToShopButton.OnClickAsObservable().Subscribe(this.BuyBoxHandle).AddTo(this);

            foreach (var variable in this.closePopupButtons)
            {
                variable.OnClickAsObservable().Subscribe(this.CloseButtonHandle).AddTo(this);
            }
        }

        private void OnDestroy()
        {
            this.FinishedHandleButtons();
        }

        public override void Close()
        {
            base.Close();
            this.FinishedHandleButtons();
        }

        /// <summary>
        /// Subscribe right away, because a subject does not replay: a subscriber added after a
        /// button press misses the answer.
        /// </summary>
        public IObservable<bool> BuyBox(ShopElementIdentificator currencyType)
        {
            this.BoxType = currencyType;
            this.Open();

            // Disposing here discards any earlier pending subject, because a second call replaces
            // it.
            this.FinishedHandleButtons();
            this.subjectButtonsHandler = new Subject<bool>();

            return this.subjectButtonsHandler;
        }

        private void BuyBoxHandle(Unit a)
        {
            if (this.subjectButtonsHandler != null)
            {
                this.subjectButtonsHandler.OnNext(true);
            }

            this.Close();
        }

        private void CloseButtonHandle(Unit a)
        {
            if (this.subjectButtonsHandler != null)
            {
                this.subjectButtonsHandler.OnNext(false);
            }

            this.Close();
        }

        /// <summary>
        /// Fills the popup from box.Product; for example, MinSoftPerChest 5 and MaxSoftPerChest 20
        /// show "5-20", and PlCardsPerChest 3 shows "x3". The price is the cost converted to an int
        /// and then formatted.
        /// </summary>
        private void UpdateCurrencyType(ShopElementIdentificator box)
        {
            this.boxImage.sprite = MenuItemStorageBehaviour.Instance.GetShopIcon(box);

            this.titleText.text = Strings.GetTitleShopItem(box.Product).ToUpper();

            this.moneyCounText.text = string.Format("{0}-{1}", box.Product.MinSoftPerChest, box.Product.MaxSoftPerChest);
            this.blueprintCounText.text = string.Format("x{0}", box.Product.PlCardsPerChest);
            this.uncommonCounText.text = string.Format("x{0}", box.Product.GuaranteedUncommon);
            this.rareCounText.text = string.Format("x{0}", box.Product.GuaranteedRare);
            this.priceText.text = Strings.GetFormatedNumber(box.Product.Cost.ToInt());
        }

        /// <summary>
        /// Close, OnDestroy and BuyBox all call this. Nulling the field afterwards is what makes
        /// the button handlers skip OnNext until the next BuyBox call.
        /// </summary>
        private void FinishedHandleButtons()
        {
            this.subjectButtonsHandler.DisposeSafe();
            this.subjectButtonsHandler = null;
        }
    }
}
