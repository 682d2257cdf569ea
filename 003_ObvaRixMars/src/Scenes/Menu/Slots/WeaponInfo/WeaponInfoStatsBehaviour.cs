/*
 * Fills the weapon class icon and name and five stat bars for a card, each showing the current
 * stat and, when an upgrade is possible, the upgraded one. Values ending in V drive the bars, and
 * values ending in D become rich-text captions through GetDisplayValue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo
{
    public class WeaponInfoStatsBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Image weaponClassImage = null;

        [SerializeField]
        private Text textClassName = null;

        [SerializeField]
        private SupposedProgressBarBehaviour[] propertySliders = null;

        private void Reset()
        {
            this.propertySliders = this.GetComponentsInChildren<SupposedProgressBarBehaviour>();
        }

        public void SetCard(BlueprintDef blueprintInfo)
        {
            var classWeapon = blueprintInfo.Token.Type.GetWeaponType();
            this.textClassName.text = classWeapon.GetWeaponName();
            this.weaponClassImage.sprite = MenuItemStorageBehaviour.Instance.GetWeaponTypeIcon(classWeapon);

            // Exactly five bars are required, mapped by index to Param1 through Param5; any other
            // count logs an error and leaves the bars untouched.
            if (propertySliders.Length == 5)
            {
                var parameters = blueprintInfo.CurrentDetail;
                // Without an allowed upgrade the next values equal the current ones, so the
                // captions show no increase.
                var nextParameters = parameters;
                if (blueprintInfo.CountCardForNextLevel > 0 && blueprintInfo.CanUpdate)
                {
                    nextParameters = blueprintInfo.UpdatedDetail;
                }
                
                this.propertySliders[0].SetValue(GetDisplayValue(parameters.Param1D, nextParameters.Param1D), parameters.Param1V, nextParameters.Param1V);
                this.propertySliders[1].SetValue(GetDisplayValue(parameters.Param2D, nextParameters.Param2D, _.GetString("RPS")), parameters.Param2V, nextParameters.Param2V);
                // Param3D and Param5D are fractions shown as percent, e.g. 0.25 becomes 25 %.
                this.propertySliders[2].SetValue(GetDisplayValue(parameters.Param3D * 100f, nextParameters.Param3D * 100f, _.GetString("%")), parameters.Param3V, nextParameters.Param3V);
                this.propertySliders[3].SetValue(GetDisplayValue(parameters.Param4D, nextParameters.Param4D, _.GetString("meters")), parameters.Param4V, nextParameters.Param4V);
                this.propertySliders[4].SetValue(GetDisplayValue(parameters.Param5D * 100f, nextParameters.Param5D * 100f, _.GetString("%")), parameters.Param5V, nextParameters.Param5V);
            }
            else
            {
                WxLogger.Err("Need fix PropertySliders");
            }
        }
        
        /// <summary>
        /// Values equal under IsEqualsFloat print once; otherwise the difference follows in a
        /// second colour, e.g. 12 and 15.5 with meters give 12(+3.5) meters. The 0.## format keeps
        /// at most two decimals and drops trailing zeros.
        /// </summary>
        private string GetDisplayValue(float current, float next, string namePar = null)
        {
            bool isEqual = current.IsEqualsFloat(next);
            bool hasPar = namePar != null;
            string result;
            if (isEqual)
            {
                result = hasPar ? string.Format("<color=\"#9D9DBFFF\">{0:0.##} {1}</color>", current, namePar): string.Format("<color=\"#9D9DBFFF\">{0:0.##}</color>", current);
            }
            else
            {
                result = hasPar ? string.Format("<color=\"#9D9DBFFF\">{0:0.##}</color><color=\"#FFCD02FF\">(+{1:0.##})</color> <color=\"#9D9DBFFF\">{2}</color>", current, next - current, namePar)
                    : string.Format("<color=\"#9D9DBFFF\">{0:0.##}</color><color=\"#FFCD02FF\">(+{1:0.##})</color>", current, next - current);
            }
            return result;
        }
    }
}
