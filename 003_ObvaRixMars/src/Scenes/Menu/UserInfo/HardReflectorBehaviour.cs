using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Scenes.Menu.UserInfo
{
    /// <summary>
    /// Hard reflector behaviour.
    /// </summary>
    public class HardReflectorBehaviour : MetaPropertyReflectorBehaviour<long>
    {
        #region Variables

        //Text that displays property
        Text hardText;

        //Last value to recounting property
        int currentValue;
        #endregion


        #region Unity methods

        void Awake ()
        {
            hardText = GetComponent<Text>();
        }

        void Start()
        {
            Init(x => x.Hard, x => x.Hard);
        }

        //Update the value of the property
        protected override void UpdatedPropertyValue(long value)
        {
            //If text same value not recounting
            if(currentValue == 0){
                // The first value, or any value while the stored value is 0, is shown at once
                // without animation.
                hardText.text = Strings.GetFormatedNumber(value);
                // The long is narrowed to int, so a balance above int.MaxValue wraps around.
                currentValue = (int)value;
            }
            else{
                //Else start recounting numbers
                StartCoroutine(currentValue>value? //Select recouting speed
                               DynamicRecounting.Recounting(hardText, (int)value, currentValue) : //Long
                               DynamicRecounting.Recounting(hardText, (int)value, currentValue, new System.TimeSpan(0, 0, 0, 0, 830)));//Short

                // The new value is stored right after the coroutine starts, so the next update
                // counts from this target even if the animation has not finished.
                currentValue = (int)value;
            }

        }
        #endregion
    }
}
