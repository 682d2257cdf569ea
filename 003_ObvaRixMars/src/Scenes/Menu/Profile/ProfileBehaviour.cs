/*
 * Shows the player's level and health in two text fields, each refreshed through the base class's
 * Init when its value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class ProfileBehaviour : MetaReflectorBehaviour {
        [SerializeField]
        private Text levelText;
        
        [SerializeField]
        private Text healthText;
        
        void Start() {
            Init<int>(x => x.Level, x => x.Level, UpdatedLevel);
            Init<int>(x => x.Health, x => x.Health, UpdatedHealth);
        }

        private void UpdatedHealth(int health)
        {
            healthText.text = health.ToString();
        }

        private void UpdatedLevel(int level) {
            // The template is fetched through _.GetString and upper-cased before the level number
            // is inserted.
            levelText.text = string.Format(@_.GetString("Level {0}").ToUpper(), level);
        }
    }
}
