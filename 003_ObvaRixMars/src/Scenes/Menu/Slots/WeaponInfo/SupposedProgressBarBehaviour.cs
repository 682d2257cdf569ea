/*
 * Draws one stat as two sliders, the current value and the value after an upgrade, with a caption.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo
{
    #region Partial

    public class SupposedProgressBarBehaviour : MonoBehaviour
    {
        private const float MaxValue = 1.0f;

        private const float MinValue = 0.0f;

        private const float Epsilon = 0.005f;

        private const char PercentSymbol = '%';

        [SerializeField]
        private Text percentText = null;

        [SerializeField]
        private Slider currentSlider = null;

        [SerializeField]
        private Slider supposedSlider = null;

        /// <summary>
        /// Both values are clamped to 0..1, so 1.3 gives a full bar and -0.2 an empty one;
        /// nextValue defaults to 0, an empty upgrade bar.
        /// </summary>
        public void SetValue(string displayText, float value, float nextValue = 0)
        {
            this.currentSlider.value = Mathf.Clamp(value, MinValue, MaxValue);
            this.supposedSlider.value = Mathf.Clamp(nextValue, MinValue, MaxValue);
            this.percentText.text = displayText;
        }
    }

    #endregion
}
