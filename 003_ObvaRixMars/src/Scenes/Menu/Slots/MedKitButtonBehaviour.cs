/*
 * Shows the aid kit count from meta data in a text field, formatted by
 * Strings.GetMedkitCountFormated whenever a value is reported.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class MedKitButtonBehaviour : MetaPropertyReflectorBehaviour<int>
    {
        [SerializeField] private Text medKitCountText;
        
        void Start ()
        {
            Init(x => x.AidKitCount, x => x.AidKitCount);
        }

        protected override void UpdatedPropertyValue(int value)
        {
            medKitCountText.text = Strings.GetMedkitCountFormated(value);
        }
    }
}
