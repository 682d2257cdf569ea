/*
 * Shows progress toward the next power level. The slider and "points/target" text are redrawn
 * whenever PowerPoints or PowerLevel changes. The target is the minimum points of the next level
 * in the settings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerSliderBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private Slider slider;
        [SerializeField] private Text powerValueText;

        void Start()
        {
            Init(x => x.PowerPoints, x => x.PowerPoints, x =>
            {
                UpdateValue();
            });
            
            // Both Init calls share UpdateValue, so a change to either value redraws using the
            // current data for both.
            Init(x => x.PowerLevel, x => x.PowerLevel, x =>
            {
                UpdateValue();
            });
        }

        private void UpdateValue()
        {
            // Nothing updates while either value is 0; the slider and text keep their previous
            // state.
            if (Data.PowerLevel != 0 && Data.PowerPoints != 0)
            {
                var lvl = MetaSettings.Settings.PowerLevels.FirstOrDefault(x => x.LevelId == Data.PowerLevel);
                var nextLvl = MetaSettings.Settings.PowerLevels.FirstOrDefault(x => x.LevelId == Data.PowerLevel + 1);
                
                if (lvl != null)
                {
                    var currentMin = lvl.MinPowerPoints;
                    // At the highest configured level the target is the current level's minimum.
                    var nextMin = nextLvl != null ? nextLvl.MinPowerPoints : currentMin;
                    
                    // The ratio counts from zero, not from the current level's minimum. Example:
                    // 150 points with a next-level minimum of 200 gives 0.75 and "150/200".
                    var value = Data.PowerPoints / (float) nextMin;
                    slider.value = value;

                    if (powerValueText != null)
                    {
                        var text = string.Format("{0}/{1}", Data.PowerPoints, nextMin);
                        powerValueText.text = text;
                    }
                }
            }
        }
    }
}
