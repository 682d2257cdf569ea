/*
 * Fills a tutorial overlay's labels with localized, upper-cased text each time the object is
 * enabled. The serialized isCrafting flag picks either the crafting text set or the autofire text
 * set.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Root {
    public class TutorialBehaviour : MonoBehaviour {
        [SerializeField] private bool isCrafting = false;
        [Header("Localization")]
        [SerializeField] private Text titleText = null;
        [SerializeField] private Text noticeText = null;
        [SerializeField] private Text topText = null;
        [SerializeField] private Text rightText = null;
        [SerializeField] private Text bottomText = null;
        [SerializeField] private Text leftText = null;

        [UsedImplicitly]
        private void OnEnable() {
            // Running in OnEnable means the labels are read again from the localization lookup
            // every time the object becomes active.
            if (isCrafting) {
                titleText.text = Util._.GetString("Crafting").ToUpper();
                noticeText.text = Util._.GetString("Create powerful weapons").ToUpper();
                topText.text = Util._.GetString("Crafting parts").ToUpper();
                rightText.text = Util._.GetString("Your inventory").ToUpper();
                bottomText.text = Util._.GetString("Swap weapons").ToUpper();
                leftText.text = Util._.GetString("Craft weapons").ToUpper();
            } else {
                // The autofire set never writes topText, so that label keeps whatever text the
                // scene or an earlier enable gave it.
                titleText.text = Util._.GetString("Autofire").ToUpper();
                noticeText.text = Util._.GetString("Aim at enemy to fire automatically").ToUpper();
                rightText.text = Util._.GetString("Aim").ToUpper();
                bottomText.text = Util._.GetString("Swap weapons").ToUpper();
                leftText.text = Util._.GetString("Move").ToUpper();
            }
        }
    }
}
