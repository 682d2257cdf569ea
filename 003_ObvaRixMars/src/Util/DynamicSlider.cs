/*
 * Sizes a health bar's width in proportion to a value out of 1000. The width the bar had at Awake
 * is used as full scale. Awake must run first, because every other method relies on the cached
 * RectTransform and width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Util
{
    public class DynamicSlider : MonoBehaviour
    {
        private const float MaxHealth = 1000;
        private const int MinParentSize = 115;

        private float defaultWidth;
        private RectTransform rectTransform;
        [SerializeField]
        private RectTransform textTransform;

        public RectTransform TextTransform
        {
            get { return textTransform; }
        }

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            defaultWidth = rectTransform.sizeDelta.x;
        }

        public void SetSliderValue(int value)
        {
            var sizeValue = GetPixelValue(value);
            rectTransform.sizeDelta = new Vector2(sizeValue, rectTransform.sizeDelta.y);
        }

        /// <summary>
        /// Puts this bar at the target's right edge, its x plus its width. If the target's x plus
        /// heightTextSize plus 10 lies past that edge, the text is pushed right by the difference.
        /// With x 0, width 30 and heightTextSize 40, that gives 50 − 30 = 20.
        /// </summary>
        public void SetSliderPivot(RectTransform target, float heightTextSize)
        {
            var targetX = target.localPosition.x + target.sizeDelta.x;
            rectTransform.localPosition = new Vector2(targetX, rectTransform.localPosition.y);
            var textTargetX = target.localPosition.x + heightTextSize + 10f;
            if (textTargetX  > targetX)
            {
                Vector3 pivotTransform = new Vector3(textTargetX - targetX, 0, 0);
                textTransform.anchoredPosition = pivotTransform;
            }
            else
            {
                textTransform.anchoredPosition = Vector3.zero;
            }
        }

        public void SetParentSize(int valueOne, int valueTwo)
        {
            var oneSizeValue = GetPixelValue(valueOne);
            var twoSizeValue = GetPixelValue(valueTwo);

            // The parent's width is 115 plus the pixel widths of both values.
            var valueParent = MinParentSize + oneSizeValue + twoSizeValue;
            RectTransform rectTransformParent = transform.parent.GetComponent<RectTransform>();
            rectTransformParent.sizeDelta = new Vector2(valueParent, rectTransformParent.sizeDelta.y);
        }

        private float GetPixelValue(int value)
        {
            // With defaultWidth 200, a value of 250 gives 50. Values above 1000 grow past the
            // default width.
            return defaultWidth*(value/MaxHealth);
        }

    }
}
