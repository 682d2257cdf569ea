/*
 * Mirrors two stored preferences, effects and sound, onto two toggles and writes each toggle
 * change back to PrefsStorage, playing a click sound. Init loads the stored values, and Awake must
 * run it before subscribing.
 */
namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    using JetBrains.Annotations;
    using SharedElements.Sounds;
    using Storage;
    using UI = UnityEngine.UI;
    using UnityEngine;
    using UniRx;

    public class AudioSettingsScreenBehaviour : MonoBehaviour
    {
        [SerializeField]
        private UI.Toggle effectsToggle;

        [SerializeField]
        private UI.Toggle soundToggle;

        [UsedImplicitly]
        private void Awake()
        {
            // UniRx pushes each toggle's current isOn on subscribe, so loading first makes that
            // initial push write back the stored value rather than the scene default.
            Init();
            effectsToggle.OnValueChangedAsObservable().Subscribe(EffectSliderUpdated).AddTo(this);
            soundToggle.OnValueChangedAsObservable().Subscribe(ToggleSoundUpdated).AddTo(this);
        }

        private void OnEnable()
        {
            // Re-syncs on every enable; assigning isOn only fires the handlers when it actually
            // changes the toggle.
            Init();
        }

        private void Init()
        {
            effectsToggle.isOn = PrefsStorage.Instance.EffectsEnabled;
            soundToggle.isOn = PrefsStorage.Instance.SoundEnabled;
        }

        private void EffectSliderUpdated(bool value)
        {
            PrefsStorage.Instance.EffectsEnabled = value;
            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
        }

        private void ToggleSoundUpdated(bool isOn)
        {
            PrefsStorage.Instance.SoundEnabled = isOn;
            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
        }
    }
}
