/*
 * Supplies Inspector-set menu colours through a static instance that any menu script can reach
 * once Awake has run. Card colours are picked by rarity. Progress bar colours switch once progress
 * reaches 1, and IsUpgrade applies the same threshold as a yes/no answer.
 */
namespace ObvaRix.Mars.Scenes.Menu
{
    using UnityEngine;
    using ObvaRix.Mars.Models.Meta;
    using ObvaRix.Mars.Util;

    public class MenuStylingBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Color frameColor;

        [SerializeField]
        private Color commonColor;

        [SerializeField]
        private Color uncommonColor;

        [SerializeField]
        private Color rareColor;

        [SerializeField]
        private Color fullProgressBarColor;

        [SerializeField]
        private Color simpleProgressBarColor;

        [SerializeField]
        private Color softColor;

        /// <summary>
        /// Awake overwrites this every time, so if several instances exist the last one to wake
        /// wins. Before any Awake it is null.
        /// </summary>
        public static MenuStylingBehaviour Istance
        {
            get;
            private set;
        }

        private void Awake()
        {
            Istance = this;
        }

        /// <summary>
        /// Any rarity not listed falls through to the common colour. Color is a struct, so setting
        /// the alpha changes only the returned copy and not the stored field; for example, Rare
        /// with alfa 0.5 returns rareColor at half opacity.
        /// </summary>
        public Color GetCardColor(RarityToken rarityToken, float? alfa = null)
        {
            Color color = commonColor;
            switch (rarityToken)
            {
                case RarityToken.Common:
                    color = commonColor;
                    break;
                case RarityToken.Uncommon:
                    color = uncommonColor;
                    break;
                case RarityToken.Rare:
                    color = rareColor;
                    break;
                case RarityToken.Frame:
                    color = frameColor;
                    break;
                default:
                    break;
            }

            if (alfa.HasValue)
            {
                color.a = alfa.Value;
            }

            return color;
        }

        /// <summary>
        /// Progress of 1 or more, for example 1.2, gives the full bar colour, while 0.7 gives the
        /// simple colour.
        /// </summary>
        public Color GetCardSliderColor(float value)
        {
            Color color = value.GreaterOrEquals(1) ? fullProgressBarColor : simpleProgressBarColor;
            return color;
        }

        public Color GetSoftSlotColor()
        {
            return softColor;
        }

        public bool IsUpgrade(float value)
        {
            return value.GreaterOrEquals(1);
        }
    }
}
