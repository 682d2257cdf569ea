/*
 * Keeps a text label showing the localized "Collection level" caption followed by the formatted
 * PowerLevel value. It redraws the label each time PowerLevel changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerLevelTextBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private Text text;

        private void Reset()
        {
            // The editor fills the label from the same GameObject when the component is added or
            // reset.
            text = GetComponent<Text>();
        }

        void Start()
        {
            Init(x => x.PowerLevel, x => x.PowerLevel, UpdatePowerLevel);
        }

        private void UpdatePowerLevel(int powerLevel)
        {
            text.text = string.Format("{0} {1}", @_.GetString("Collection level").ToUpper(), Mars.Settings.Strings.GetFormatedNumber(powerLevel));
        }
    }
}
