/*
 * Fills and opens the level-up screen. It looks up the power-level settings for the new and the
 * previous level and logs the soft and hard currency rewards to analytics. Each reward widget is
 * shown only when its amount is non-zero, and the level-up sound plays before the screen opens.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.LevelUp
{
    public class LevelUpScreenBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Text levelText;

        [SerializeField] private ReawardBehaviour rewardHard;

        [SerializeField] private ReawardBehaviour rewardSoft;

        [SerializeField] private ReawardBehaviour rewardMed;

        [SerializeField] private ReawardBehaviour rewardHp;

        public void ShowRevards(int newLevel)
        {
            // Settings for the previous level are used only to turn the absolute Health value into
            // a gain, e.g. 120 against 100 shows +20 HP.
            var currentRevards = GetCurrentLevelUpRevards(newLevel - 1);
            var newRevards = GetCurrentLevelUpRevards(newLevel);

            AnalyticsWrapper.LogGetSoft(newRevards.RewardSoft, AnalyticEvents.GetSoftFromLevelUp);
            AnalyticsWrapper.LogGetHard(newRevards.RewardHard, AnalyticEvents.GetHardFromLevelup);
            
            levelText.text = string.Format(@_.GetString("Level {0}"), newLevel).ToUpper();
            rewardHard.gameObject.SetActive(newRevards.RewardHard != 0);
            rewardHard.SetRevardText(string.Format("<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>",
                newRevards.RewardHard));
            SetRevard(rewardHard, newRevards.RewardHard, "<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>");
            SetRevard(rewardSoft, newRevards.RewardSoft, "<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>");
            var rewardMedInt = newRevards.RewardMedkit;
            SetRevard(rewardMed, rewardMedInt, "<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>");
            SetRevard(rewardHp, newRevards.Health - currentRevards.Health,
                "<color=\"#FFFFFF\">+</color> <color=\"#fe9f23\">{0} HP</color>");
            SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.LevelUp);
            Open();
        }

        /// <summary>
        /// Hides the widget when the value equals default(T), such as 0 for int, and writes the
        /// value into the format string.
        /// </summary>
        private static void SetRevard<T>(ReawardBehaviour revard, T value, string formatP1)
        {
            revard.gameObject.SetActive(!value.Equals(default(T)));
            revard.SetRevardText(string.Format(formatP1, value));
        }

        /// <summary>
        /// Level n maps to PowerLevels[n - 1]; an index outside the array gives null, e.g. level 0
        /// gives index -1.
        /// </summary>
        private PowerLevel GetCurrentLevelUpRevards(int level)
        {
            PowerLevel rev = null;
            var index = level - 1;
            if (MetaSettings.Settings.PowerLevels.Length > index &&
                index >= 0)
            {
                rev = MetaSettings.Settings.PowerLevels[index];
            }
            return rev;
        }
    }
}
