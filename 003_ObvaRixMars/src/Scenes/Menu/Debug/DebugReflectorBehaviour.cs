/*
 * Shows three meta values (power level, power points and saved game count) as formatted numbers in
 * text fields, and activates its own game object through WxDebug.Apply when it starts. Each value
 * is hooked up through the base Init with two selectors and a change method that writes the
 * formatted number into its text.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Debug
{
    public class DebugReflectorBehaviour : MetaReflectorBehaviour
    {
        [SerializeField]
        private Text countGameText;
        [SerializeField]
        private Text powerLevelText;
        [SerializeField]
        private Text powerPopintsText;

        private void Start()
        {
            // Whether the panel becomes active depends on WxDebug.Apply running this callback, not
            // on this class.
            WxDebug.Apply(() =>
            {
                GameObjects.Active(this.gameObject);
            });

            this.Init(x => x.PowerLevel, x => x.PowerLevel, this.ChangePowerLevel);
            this.Init(x => x.PowerPoints, x => x.PowerPoints, this.ChangePowerPopints);
            this.Init(x => x.CountGameSave, x => x.CountGameSave, this.ChangeGameSave);
        }

        private void ChangeGameSave(int countGameSave)
        {
            this.countGameText.text = Strings.GetFormatedNumber(countGameSave);
        }

        private void ChangePowerLevel(int powerLevel)
        {
            this.powerLevelText.text = Strings.GetFormatedNumber(powerLevel);
        }

        private void ChangePowerPopints(int powerPoints)
        {
            this.powerPopintsText.text = Strings.GetFormatedNumber(powerPoints);
        }
    }
}
