/*
 * Renders one day cell of the daily rewards popup from a GiftDef. Assigning DailyRevard applies
 * the collected state from IsTaken first, then the takeable state from CanTake, then the icon and
 * text. Each state setter recolours the background, bottom strip, texts and shine. Colours come
 * from hex strings parsed by RichUnity.TryParseColor.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards
{
    public class DailyRewardCellBehaviour : MonoBehaviour
    {
        [SerializeField] private Text dayText;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image iconRevardImage;
        [SerializeField] private Image assembledRevardImage;
        [SerializeField] private Image rewardBackgroundImage;
        [SerializeField] private Text revardText;
        [SerializeField] private GameObject shineImageObject;

        private GiftDef dailyRevard;

        private readonly string сanTakeColor = "#8a4e00";
        private readonly string canTakeBottomColor = "#FFBE27";
        private readonly string disableColor = "#1F1F24";
        private readonly string disableBottomColor = "#959595";

        /// <summary>
        /// The collected state is read back from whether the overlay object is active, so the scene
        /// object itself holds this flag. Setting it always hides the shine.
        /// </summary>
        private bool Assembled
        {
            get { return assembledRevardImage.gameObject.activeSelf; }
            set
            {
                assembledRevardImage.gameObject.SetActive(value);
                backgroundImage.color = value
                    ? RichUnity.TryParseColor(сanTakeColor)
                    : RichUnity.TryParseColor(disableColor);
                rewardBackgroundImage.color = value
                    ? RichUnity.TryParseColor(disableBottomColor)
                    : Color.white;
                revardText.color = value ? Color.white : Color.black;
                dayText.color = Color.white;
                shineImageObject.SetActive(false);
            }
        }

        private bool CanTake
        {
            get { return backgroundImage.color.Equals(сanTakeColor); }
            set
            {
                // A collected cell ignores this setter, so its collected look survives.
                if (Assembled) return;
                backgroundImage.color = value
                    ? RichUnity.TryParseColor(сanTakeColor)
                    : RichUnity.TryParseColor(disableColor);
                rewardBackgroundImage.color = value
                    ? RichUnity.TryParseColor(canTakeBottomColor)
                    : Color.white;

                dayText.color = value
                    ? RichUnity.TryParseColor(canTakeBottomColor)
                    : Color.white;

                revardText.color = Color.black;

                shineImageObject.SetActive(value);
            }
        }

        /// <summary>
        /// The setter triggers the full redraw, so the same GiftDef can be assigned again to
        /// refresh the cell.
        /// </summary>
        public GiftDef DailyRevard
        {
            get { return dailyRevard; }
            set
            {
                dailyRevard = value;
                UpdateViewForRevard(dailyRevard);
            }
        }

        private void UpdateViewForRevard(GiftDef giftDef)
        {
            // The order matters: Assembled must be set before CanTake so that CanTake's guard sees
            // the current state. Example: with IsTaken true and CanTake true, the cell shows the
            // collected look with no shine.
            Assembled = giftDef.IsTaken;
            CanTake = giftDef.CanTake;
            iconRevardImage.sprite = GetSpriteForGifts(giftDef);
            revardText.text = giftDef.Items.GetTextRevard();
        }

        /// <summary>
        /// The icon is looked up by the gift type derived from the gift's items.
        /// </summary>
        private Sprite GetSpriteForGifts(GiftDef giftDef)
        {
            var type = giftDef.Items.GetGiftType();
            return MenuItemStorageBehaviour.Instance.GetDailyRewardsIcon(type);
        }
    }
}
