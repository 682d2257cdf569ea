/*
 * Shows the player's level as a formatted number in a text field, refreshed through the base
 * class's Init whenever the level value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class MenuLevelReflectorBehaviour : MetaReflectorBehaviour {
        [SerializeField]
        private Text levelText;
        
        
        void Start() {
            Init<int>(x => x.Level, x => x.Level, UpdatedLevel);
        }

        private void UpdatedLevel(int level) {
            levelText.text = ObvaRix.Mars.Settings.Strings.GetFormatedNumber(level);
        }
    }
}
