/*
 * Displays one blueprint card: its name, icon, level, resources, progress toward the next level,
 * rarity color and a "new" badge. SetCard is the entry point. It assigns Blueprint, which moves
 * the badge subscription to the new blueprint and raises CardChanged. It then redraws progress,
 * texts and color in that order. The upgrade animator flag is computed with the progress and
 * applied again on Start and OnEnable, because it is not written while the object is inactive.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class BaseCardBehaviour : MonoBehaviour
    {
        private const string UpgradeEffectAnimatorKey = "IsUpgrade";
        /// <summary>
        /// Subscription to the current blueprint's UpdatedNewStatus event; it is disposed whenever
        /// Blueprint changes.
        /// </summary>
        private IDisposable eventSubscription;

        [Header("BaseCardBehaviour")]
        [SerializeField] private Text nameText;
        [SerializeField] private Image cardIconImage;
        [SerializeField] private Text levelText;
        [SerializeField] private Slider progressSlider;
        [SerializeField] private Text progressText;
        [SerializeField] private Text resourceOneText;
        [SerializeField] private Text resourceTwoText;
        [SerializeField] private Text infoText;
        [SerializeField] private Text removeText;
        [SerializeField] private Text selectText;
        [SerializeField] private Text selectLayoutText;
        [SerializeField] private Image progressBarFillImage;
        [SerializeField] private Image topImage;
        [SerializeField] private Image leftImage;
        [SerializeField] private Image splashgradientImage;
        [SerializeField] private Image newImage;
        [SerializeField] private Animator upgradeAnimator;

        private BlueprintDef blueprintDef;
        /// <summary>
        /// Last computed upgrade state, kept so it can be applied to the animator when the object
        /// becomes active.
        /// </summary>
        private bool isUpgrade;

        public event Action<BaseCardBehaviour> CardChanged;

        public BlueprintDef Blueprint
        {
            get { return blueprintDef; }
            private set
            {
                // Assigning the same instance again does nothing, so there is no new subscription
                // and no CardChanged.
                if (ReferenceEquals(blueprintDef, value))
                {
                    return;
                }

                blueprintDef = value;

                if (eventSubscription != null)
                {
                    eventSubscription.Dispose();
                }

                if (blueprintDef != null)
                {
                    var localCard = blueprintDef;
                    // The "new" badge follows the blueprint's status changes without another
                    // SetCard call.
                    eventSubscription = Observable.FromEvent(
                            x => localCard.UpdatedNewStatus += x,
                            x => localCard.UpdatedNewStatus -= x)
                        .Subscribe(x => { UpdateVisibleNewLabel(); })
                        .AddTo(this);
                }

                // Raised on every real change, including a change to null.
                if (CardChanged != null)
                {
                    CardChanged(this);
                }
            }
        }

        protected Text LevelText
        {
            get { return levelText; }
        }

        void Start()
        {
            if (null != removeText)
            {
                removeText.text = @_.GetString("Remove").ToUpper();
            }

            if (null != selectText)
            {
                selectText.text = @_.GetString("Select").ToUpper();
            }

            if (null != selectLayoutText)
            {
                selectLayoutText.text = @_.GetString("Selected").ToUpper();
            }

            // Applies the flag computed by any SetCard call that ran while the object was
            // inactive.
            upgradeAnimator.SetBool(UpgradeEffectAnimatorKey, isUpgrade);
        }

        void OnEnable()
        {
            upgradeAnimator.SetBool(UpgradeEffectAnimatorKey, isUpgrade);
        }

        protected void ShowSoftCard()
        {
            cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetSoftIcon();
            nameText.text = @_.GetString("Bucks");
        }

        protected void SetColor(Color color)
        {
            leftImage.color = color;
            topImage.color = color;
            if (splashgradientImage != null)
            {
                splashgradientImage.color = color;
            }
        }

        public virtual void SetCard(BlueprintDef blueprintInfo = null)
        {
            Blueprint = blueprintInfo;

            if (blueprintInfo != null)
            {
                ShowProgeress(blueprintInfo);

                UpdatedTexts(blueprintInfo);

                UpdateColor(blueprintInfo);
            }
            else
            {
                // With no blueprint only the name is replaced; level, progress, resources and
                // color keep their previous values.
                nameText.text = @_.GetString("Empty slot").ToUpper();
            }

            UpdateVisibleNewLabel();
        }

        private void ShowProgeress(BlueprintDef blueprintInfo)
        {
            int nextCount = blueprintInfo.CountCardForNextLevel;

            // Example: Count 7 with 10 needed shows "7/10" and a slider of 0.7. Count 12 shows
            // "12/10" with the slider capped at 1. A count of 0 needed shows "MAX" with a full
            // slider.
            progressText.text = nextCount <= 0
                ? @_.GetString("Max").ToUpper()
                : string.Format("{0}/{1}", blueprintInfo.Count, nextCount);

            if (nextCount != 0)
            {
                progressSlider.value = Mathf.Min(blueprintInfo.Count, nextCount)/(float) nextCount;
            }
            else
            {
                progressSlider.value = 1;
            }

            progressBarFillImage.color = MenuStylingBehaviour.Istance.GetCardSliderColor(progressSlider.value);
            isUpgrade = MenuStylingBehaviour.Istance.IsUpgrade(progressSlider.value);
            // The animator is only set while the object is active; OnEnable applies isUpgrade
            // later otherwise.
            if (gameObject.activeSelf)
            {
                upgradeAnimator.SetBool(UpgradeEffectAnimatorKey, isUpgrade);
            }

            // This name is replaced by UpdatedTexts, which SetCard runs right after this method.
            nameText.text = @_.GetString("Bucks").ToUpper();
        }

        private void UpdateColor(BlueprintDef blueprint)
        {
            var color = MenuStylingBehaviour.Istance.GetCardColor(blueprint.Token.Rarity, 1f);
            SetColor(color);
        }

        private void UpdatedTexts(BlueprintDef blueprint)
        {
            levelText.text = blueprint.Level.ToString();
            nameText.text = blueprint.Token.Type.GetLocalizationName();
            cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetTockenIcon(blueprint.Token.Type);

            resourceOneText.text = blueprint.Token.CountResource1.ToString();
            resourceTwoText.text = blueprint.Token.CountResource2.ToString();

            if (infoText != null)
            {
                // "Info" shows when more cards are needed or the card is at max level (0 needed);
                // otherwise "Upgrade", e.g. Count 12 with 10 needed.
                infoText.text = blueprint.CountCardForNextLevel > blueprint.Count || blueprint.CountCardForNextLevel == 0
                    ? @_.GetString("Info").ToUpper()
                    : @_.GetString("Upgrade").ToUpper();
            }
        }

        private void UpdateVisibleNewLabel()
        {
            if (newImage != null)
            {
                newImage.gameObject.SetActive(Blueprint != null && Blueprint.IsNew);
            }
        }
    }
}
