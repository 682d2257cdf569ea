/*
 * Binds the fixed-joystick toggle and the joystick sensitivity slider to PrefsStorage. The slider
 * is limited to 3 through 12, and its label shows the value shifted down by 2.
 */
namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    using System.Globalization;
    using JetBrains.Annotations;
    using Storage;
    using UnityEngine;
    using UI = UnityEngine.UI;
    using UniRx;
    using SharedElements.Sounds;

    public class ControlsSettingsBehaviour : MonoBehaviour
    {
        public const float MinSensitivity = 3f;
        public const float MaxSentitivity = 12f;

        [SerializeField]
        private UI.Toggle fixedJoystickToggle;

        [SerializeField]
        private UI.Slider sesitivityJoystickSlider;

        [SerializeField]
        private UI.Text valueText;

        [UsedImplicitlyAttribute]
        private void Awake()
        {
            // Bounds go on before the value so the slider clamps the stored sensitivity into
            // range; for example, a stored 0 becomes 3.
            sesitivityJoystickSlider.minValue = MinSensitivity;
            sesitivityJoystickSlider.maxValue = MaxSentitivity;

            fixedJoystickToggle.isOn = PrefsStorage.Instance.FixedJoystick;
            sesitivityJoystickSlider.value = PrefsStorage.Instance.SensitivityJoystick;

            fixedJoystickToggle.OnValueChangedAsObservable().Subscribe(FixedJoystickUpdate);
            // UniRx pushes the slider's current value on subscribe, so the label is filled at once
            // and a clamped value is written back to storage.
            sesitivityJoystickSlider.OnValueChangedAsObservable().Subscribe(SensitivityJoystickUpdate);
        }

        private void FixedJoystickUpdate(bool value)
        {
            PrefsStorage.Instance.FixedJoystick = value;
            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
        }

        private void SensitivityJoystickUpdate(float value)
        {
            PrefsStorage.Instance.SensitivityJoystick = value;
            // The shown value is offset by 2: 3 reads as 1 and 12 as 10.
            valueText.text = (value - 2).ToString(CultureInfo.InvariantCulture);
        }
    }
}
