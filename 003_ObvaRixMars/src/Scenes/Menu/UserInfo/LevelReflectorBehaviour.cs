/*
 * Shows the player level on the Text component of the same GameObject, filling Data.Level into the
 * pattern that _.GetString returns for "Level {0}".
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.UserInfo
{
    /// <summary>
    /// Level reflector behaviour.
    /// </summary>
    public class LevelReflectorBehaviour : MetaReflectorBehaviour
    {
        #region Variables

        //Text that displays property
        Text levelText;
        #endregion


        #region Unity methods

        void Awake ()
        {
            levelText = GetComponent<Text>();
        }

        void Start()
        {
            Init(x => x.Level, x => x.Level, (x) => UpdatedUi()); 
        }

        //Update Ui element
        void UpdatedUi()
        {
            // {0} is replaced with Data.Level; a returned pattern that uses {1} or higher makes
            // string.Format throw FormatException.
            levelText.text = string.Format(_.GetString("Level {0}"), Data.Level);
        }
        #endregion
    }
}
