/*
 * Three toggles pick a graphics quality preset (Fast, Normal or Improved) stored in
 * Quality.Current, and each toggle's image is tinted selected or unselected to match. Initialize
 * turns on the toggle for the current preset. Any toggle turning on goes through SetQuality, which
 * plays a sound, stores the preset and logs analytics only when the preset changes, and always
 * recolors. The reset button and every settings button restore defaults and then call Initialize
 * to re-sync the toggles.
 */
using System;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    using System.Linq;
    using Analytics;
    using JetBrains.Annotations;
    using Mars.Settings;
    using SharedElements.Sounds;
    using UI = UnityEngine.UI;
    using UnityEngine;
    using UniRx;

    public class GraphicsSettingsBehaviour : MonoBehaviour
    {
        [SerializeField]
        private UI.Toggle fastToggle;

        [SerializeField]
        private UI.Toggle normalToggle;

        [SerializeField]
        private UI.Toggle improvedToggle;

        [SerializeField]
        private Color selectedColor;

        [SerializeField]
        private Color unselectedColor;

        [SerializeField]
        private UI.Image fastImage;

        [SerializeField]
        private UI.Image normalImage;

        [SerializeField]
        private UI.Image improvedImage;

        [SerializeField]
        private UI.Button resetButton;

        [SerializeField]
        private UI.Button[] settingsButtons;

        private Tuple<UI.Toggle, UI.Image> fastTuple;
        private Tuple<UI.Toggle, UI.Image> normalButton;
        private Tuple<UI.Toggle, UI.Image> improvedButton;
        /// <summary>
        /// Pairs each toggle with its image; these pairs are used only for recoloring.
        /// </summary>
        private Tuple<UI.Toggle, UI.Image>[] allTuples;

        [UsedImplicitly]
        private void Awake()
        {
            normalButton = new Tuple<UI.Toggle, UI.Image>(normalToggle, normalImage);
            fastTuple = new Tuple<UI.Toggle, UI.Image>(fastToggle, fastImage);
            improvedButton = new Tuple<UI.Toggle, UI.Image>(improvedToggle, improvedImage);

            allTuples = new[] {fastTuple, normalButton, improvedButton};

            // Runs before the subscriptions exist, so only toggle state is set here. UniRx then
            // pushes each toggle's current value on subscribe, and the toggle that is on calls
            // SetQuality for its preset; when that matches Quality.Current, this only recolors.
            Initialize();

            fastToggle
                .OnValueChangedAsObservable()
                .Where(x => x)
                .Subscribe(_ => SetQuality("Fast"));

            normalToggle
                .OnValueChangedAsObservable()
                .Where(x => x)
                .Subscribe(_ => SetQuality("Normal"));

            improvedToggle
                .OnValueChangedAsObservable()
                .Where(x => x)
                .Subscribe(_ => SetQuality("Improved"));

            resetButton.OnClickAsObservable().Subscribe(_ =>
            {
                var quality = DefaultSettingsBehaviour.GetDefaultQuality();
                // Reset sets the quality value and then re-syncs the toggles, so the tint
                // follows the restored preset.
                SetQuality(quality);
                Initialize();
            });

            // A null array and null entries are both skipped.
            if (settingsButtons != null)
                foreach (var settButton in settingsButtons.Where(x => x != null))
                    settButton.OnClickAsObservable().Subscribe(_ =>
                    {
                        SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
                        // Defaults are applied before Initialize so the toggles follow the
                        // restored preset.
                        DefaultSettingsBehaviour.SetDefaultSettings();
                        Initialize();
                    });
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // Recolors on each enable from the toggles' current state.
            UpdateColors();
        }

        private void SetQuality(string quality)
        {
            // Repeat calls for the current preset, such as the one from Initialize, skip the
            // sound, storage and analytics.
            if (Quality.Current != quality)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
                Quality.Current = quality;
                AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.SetQuality, new System.Collections.Generic.Dictionary<string, object> {{AnalyticDataNames.GraphicQuality.ToString(), quality}});
            }

            UpdateColors();
        }

        private void UpdateColors()
        {
            foreach (var tuple in allTuples)
                tuple.Item2.color = tuple.Item1.isOn ? selectedColor : unselectedColor;
        }

        private void Initialize()
        {
            // Any value other than Fast or Improved is shown as Normal.
            switch (Quality.Current)
            {
                case "Fast":
                    fastToggle.isOn = true;
                    break;
                case "Improved":
                    improvedToggle.isOn = true;
                    break;
                default:
                    normalToggle.isOn = true;
                    break;
            }
        }
    }
}
