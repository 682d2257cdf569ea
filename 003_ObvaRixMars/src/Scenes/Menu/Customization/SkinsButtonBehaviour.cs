/*
 * Drives the row of skin category tabs, keeping one tab highlighted and recording the active
 * category in ManikinCustomizationManagerBehaviour.Instance.CurrentSkinType. Tabs register in a
 * static list, and selecting one sets every other tab to unselected. On Start, a tab selects
 * itself when its type equals the stored category, or when no category is stored yet. Because
 * SelectedCurrent stores the type right away, the first tab to run Start while the category is
 * null claims it, and later tabs then see a different non-null type. SelectedCurrent is also the
 * click target.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
    public class SkinsButtonBehaviour : MonoBehaviour
    {
        [SerializeField] private SkinType typeSkinsButton;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Color backgroundSelectedColor;
        [SerializeField] private Color backgroundUnselectedColor;
        [SerializeField] private Image iconImage;
        [SerializeField] private Color iconSelectedColor;
        [SerializeField] private Color iconUnselectedColor;

        private bool selected;

        private bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                UpdateSelected();
            }
        }

        private static readonly List<SkinsButtonBehaviour> SkinsButtonBehaviours = new List<SkinsButtonBehaviour>();

        /// <summary>
        /// Reset runs in the editor when the component is added or reset. GetComponentInChildren
        /// also searches this object itself, so iconImage can pick up the same Image as
        /// backgroundImage unless it is reassigned.
        /// </summary>
        private void Reset()
        {
            backgroundImage = GetComponent<Image>();
            backgroundSelectedColor = new Color(0.27f, 0.27f, 0.32f);
            backgroundUnselectedColor = new Color(0.11f, 0.11f, 0.13f);

            iconImage = GetComponentInChildren<Image>();
            iconSelectedColor = new Color(1f, 1f, 1f, 1f);
            iconUnselectedColor = new Color(0.32f, 0.32f, 0.38f);
        }

        /// <summary>
        /// The registry is shared by every tab, and the Contains guard keeps each tab in it only
        /// once.
        /// </summary>
        private void Awake()
        {
            if (!SkinsButtonBehaviours.Contains(this))
            {
                SkinsButtonBehaviours.Add(this);
            }
        }

        private void OnDestroy()
        {
            if (SkinsButtonBehaviours.Contains(this))
            {
                SkinsButtonBehaviours.Remove(this);
            }
        }

        private void Start()
        {
            if (ManikinCustomizationManagerBehaviour.Instance.CurrentSkinType == null ||
                ManikinCustomizationManagerBehaviour.Instance.CurrentSkinType == typeSkinsButton)
            {
                SelectedCurrent();
            }
        }

        [UsedImplicitly]
        public void SelectedCurrent()
        {
            // The click sound plays only when the tab goes from unselected to selected, so
            // clicking the active tab again is silent.
            if (!selected)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            }
            Selected = true;
            // The category is stored after the styles change. Other tabs learn of it only when
            // their own Start runs; nothing else notifies them.
            ManikinCustomizationManagerBehaviour.Instance.CurrentSkinType = typeSkinsButton;
        }

        private void UpdateSelected()
        {
            if (Selected)
            {
                UnSelectedOthers();
            }
            UpdateStyle();
        }

        private void UnSelectedOthers()
        {
            foreach (var skinItem in SkinsButtonBehaviours)
            {
                if (skinItem != this)
                {
                    skinItem.Selected = false;
                }
            }
        }

        /// <summary>
        /// Both colour pairs come from serialized fields, so each tab can carry its own palette.
        /// </summary>
        private void UpdateStyle()
        {
            backgroundImage.color = Selected ? backgroundSelectedColor : backgroundUnselectedColor;
            iconImage.color = Selected ? iconSelectedColor : iconUnselectedColor;
        }
    }
}
