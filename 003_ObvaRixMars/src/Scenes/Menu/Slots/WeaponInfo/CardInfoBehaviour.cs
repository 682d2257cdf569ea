/*
 * Shows one card in the menu info panel (stats, level, card-count progress toward the next level,
 * upgrade cost and rarity colours) and handles the upgrade and shop buttons. The card shown lives
 * in MainMenuBehaviour.Instance.SlotInformation, not in this component, and Start renders it once
 * after binding to MetaData.Cards. When the card list refreshes, the stored blueprint is replaced
 * by the new instance with the same token type. Upgrading calls Manager.UpdateCardAsync when
 * Data.Soft covers the cost; otherwise a popup offers the currency shop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo
{

    #region BehavioursType
    public class CardInfoBehaviour : MetaPropertyReflectorBehaviour<IEnumerable<BlueprintDef>>
    {
        [SerializeField]
        private RootMenuNavigationBehaviour navigationBehaviour = null;

        [SerializeField]
        private Text nameText = null;

        [SerializeField]
        private Image cardIconImage = null;

        [SerializeField]
        private Text levelText = null;

        [SerializeField]
        private Slider progressSlider = null;

        [SerializeField]
        private Text progressText = null;


        [SerializeField]
        private Text softCountText = null;

        [SerializeField]
        private Color notEnoughSoftTextColor = Color.white;

        [SerializeField]
        private Color SoftTextColor = Color.white;


        [SerializeField]
        private Image progressBarFillImage = null;

        [SerializeField]
        private Text resourceOneText = null;

        [SerializeField]
        private Text resourceTwoText = null;

        [SerializeField]
        private GameObject upgrateButton = null;

        [SerializeField]
        private GameObject notEnoughCardsGameObject = null;

        [SerializeField]
        private WeaponInfoStatsBehaviour weaponInfoStats = null;

        [SerializeField]
        private Image topImage = null;

        [SerializeField]
        private Image leftImage = null;

        [SerializeField]
        private Button upgradeButton = null;

        [SerializeField]
        private Animator upgradeAnimator = null;

        [SerializeField]
        private GameObject unavailableButton = null;


        /// <summary>
        /// Reads and writes the menu-wide SlotInformation, so other menu code sees the same current
        /// card.
        /// </summary>
        private BlueprintDef currentInfoBlueprint
        {
            get { return MainMenuBehaviour.Instance.SlotInformation; }
            set {MainMenuBehaviour.Instance.SlotInformation =  value; }
        }


        /// <summary>
        /// Upgrade clicks go to UpdateCard; the subscription ends with this component's lifetime.
        /// </summary>
        private void Awake()
        {
            this.upgradeButton
                .OnClickAsObservable()
                .Subscribe(_ => UpdateCard())
                .AddTo(this);
        }

        private void Start()
        {
            Init((Expression<Func<MetaData, IEnumerable<BlueprintDef>>>)(x => x.Cards), x => x.Cards);
            SetCard(this.currentInfoBlueprint);
        }

        protected override void UpdatedPropertyValue(IEnumerable<BlueprintDef> value)
        {
            // Unavailable cards are left as stored. If the refreshed list has no card of the same
            // token type, the stored card becomes null; the panel is not redrawn here.
            if (currentInfoBlueprint != null && !currentInfoBlueprint.IsUnavailable)
            {
                var currnt = value.FirstOrDefault(x => x.Token.Type == this.currentInfoBlueprint.Token.Type);
                currentInfoBlueprint = currnt;
            }
        }

        private void UpdateCard()
        {
            // An equal amount is enough: a cost of 500 with Data.Soft at 500 goes ahead.
            if (currentInfoBlueprint.CountSoftForNextLevel <= Data.Soft)
            {
                // Disabled until the request completes to stop repeat upgrade requests; it is
                // re-enabled on completion or on error.
                this.upgradeButton.enabled = false;
                Manager
                    .UpdateCardAsync(this.currentInfoBlueprint)
                    .DoOnCompleted(() => this.upgradeButton.enabled = true)
                    .Subscribe(x =>
                    {
                        // The upgrade sound plays only on a successful result.
                        SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.UpgradeDraft);
                    }, ex =>
                    {
                        this.upgradeButton.enabled = true;
                        WxLogger.Err(ex);
                    });
                    
                // The click sound plays at once, before the request finishes; return skips the
                // shop offer.
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick); 
                return;
            }
           
            // Too little currency: ask through a popup whether to open the currency shop.
            navigationBehaviour.NavigateToShopViaPopup(ProductType.Currency, _.GetString("Go to shop?"), _.GetString("Do you want to go to shop to buy Bucks?"));
        }

        [UsedImplicitly]
        public void GoToByBox()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick); 
            // Only the header is upper-cased; the body keeps its case.
            string header = _.GetString("Go to shop?").ToUpper();
            string body = _.GetString("Do you want to go to shop to buy additional boxes?");
            navigationBehaviour.NavigateToShopViaPopup(ProductType.Chest, header, body);
        }

        [UsedImplicitly]
        public void CloseInfo()
        {
            // Only clears the shared current card; the panel's texts and images keep their last
            // values.
            currentInfoBlueprint = null;
        }

        /// <summary>
        /// With null only the name changes to the empty-slot text; every other field keeps what the
        /// previous card set.
        /// </summary>
        public void SetCard(BlueprintDef blueprintInfo = null)
        {
            if (blueprintInfo != null)
            {
                this.weaponInfoStats.SetCard(blueprintInfo);
                this.levelText.text = blueprintInfo.Level.ToString();
                
                // SetAvalible always runs first; for unavailable cards SetUnavalible then
                // overrides the buttons, the upgrade animation and the not-enough-cards object,
                // while the progress text and slider stay as SetAvalible set them.
                SetAvalible(blueprintInfo);

                if (blueprintInfo.IsUnavailable)
                {
                    SetUnavalible();
                }

                this.nameText.text = blueprintInfo.Token.Type.GetLocalizationName();
                this.cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetTockenInfoIcon(blueprintInfo.Token.Type);
                
                this.resourceOneText.text = blueprintInfo.Token.CountResource1.ToString();
                this.resourceTwoText.text = blueprintInfo.Token.CountResource2.ToString();

                var countSoftForNextLevel = blueprintInfo.CountSoftForNextLevel;
                this.softCountText.text = Strings.GetFormatedNumber(countSoftForNextLevel);
                // The warning colour is used only when the cost exceeds Data.Soft, the same
                // threshold UpdateCard uses.
                this.softCountText.color = countSoftForNextLevel > Data.Soft  ?  notEnoughSoftTextColor : SoftTextColor;

                // The rarity colour is applied to both frame images.
                var color = MenuStylingBehaviour.Istance.GetCardColor(blueprintInfo.Token.Rarity);
                leftImage.color = color;
                topImage.color = color;
            }
            else
            {
                this.nameText.text = _.GetString("Slot empty").ToUpper();
            }
        }

        /// <summary>
        /// Shows the unavailable button and hides the upgrade button, the upgrade animation and the
        /// not-enough-cards state.
        /// </summary>
        private void SetUnavalible()
        {
            this.unavailableButton.SetActive(true);
            this.upgradeAnimator.SetBool("IsUpgrade", false);
            this.upgrateButton.SetActive(false);
            this.notEnoughCardsGameObject.SetActive(false);
        }

        /// <summary>
        /// Example: Count 7 with 10 needed shows 7/10 and a slider of 0.7; Count 12 with 10 needed
        /// shows 12/10 with the slider capped at 1. A need of 0 or less shows Max, and a need of
        /// exactly 0 sets the slider to 1.
        /// </summary>
        private void SetAvalible(BlueprintDef blueprintInfo)
        {
            this.unavailableButton.SetActive(false);
            int cardForNextLevel = blueprintInfo.CountCardForNextLevel;

            this.progressText.text = cardForNextLevel <= 0 ? _.GetString("Max").ToUpper() : string.Format("{0}/{1}", blueprintInfo.Count, cardForNextLevel);

            float valueNextLevelSlider = Mathf.Min(blueprintInfo.Count, cardForNextLevel);
            var sliderValue = cardForNextLevel != 0 ? valueNextLevelSlider / cardForNextLevel : 1;

            this.progressSlider.value = sliderValue;
            this.progressBarFillImage.color = MenuStylingBehaviour.Istance.GetCardSliderColor(this.progressSlider.value);

            // The upgrade button needs enough cards and a level below MaxLevel, while the
            // not-enough-cards object depends only on count, so at max level with a need of 0 both
            // stay hidden.
            bool isMaxLevelWeapon = blueprintInfo.Level == blueprintInfo.MaxLevel;
            bool isPossibleUpdate = blueprintInfo.Count >= cardForNextLevel;

            // The upgrade animation follows the styling threshold for the slider value, not the
            // card count check.
            bool isUpgradeSlider = MenuStylingBehaviour.Istance.IsUpgrade(this.progressSlider.value);
            this.upgradeAnimator.SetBool("IsUpgrade", isUpgradeSlider);

            this.upgrateButton.SetActive(isPossibleUpdate && !isMaxLevelWeapon);
            this.notEnoughCardsGameObject.SetActive(!isPossibleUpdate);
        }

    }
    #endregion
}
