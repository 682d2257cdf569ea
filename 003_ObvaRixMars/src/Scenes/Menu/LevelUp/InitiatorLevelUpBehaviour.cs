/*
 * Shows the level-up screen when the player's level rises above the level stored in player
 * preferences, then stores and saves the new level so the same rise is not shown twice. Init
 * passes UpdatedLevel to the base Init as the callback, along with two Level selectors.
 */
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Settings.Player;

namespace ObvaRix.Mars.Scenes.Menu.LevelUp
{
    public class InitiatorLevelUpBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private LevelUpScreenBehaviour levelUpScreenBehaviour;

        public void Init()
        {
            Init(x => x.Level, x => x.Level, UpdatedLevel);
        }

        private void UpdatedLevel(int newLevel)
        {
            var previousLevel = PlayerPreferencesManager.Instance.PlayerPreferences.PreviousLevel;
            // Zero on either side skips the screen, so a stored level of zero is never replaced
            // here.
            if (newLevel != 0 &&
                previousLevel != 0 &&
                newLevel > previousLevel)
            {
                levelUpScreenBehaviour.ShowRevards(newLevel);
                PlayerPreferencesManager.Instance.PlayerPreferences.PreviousLevel = newLevel;
                PlayerPreferencesManager.Instance.SavePlayerPreferences();
            }
        }
    }
}
