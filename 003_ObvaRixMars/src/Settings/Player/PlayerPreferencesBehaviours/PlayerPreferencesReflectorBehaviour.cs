using ObvaRix.Mars.Behaviours.Reflectors;

namespace ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours
{
    /// <summary>
    /// Base of the behaviours that follow or save the player's preferences.
    /// </summary>
    public abstract class PlayerPreferencesReflectorBehaviour : BaseDataReflectorBehaviour<PlayerPreferences>
    {
        protected PlayerPreferencesManager Manager
        {
            get { return PlayerPreferencesManager.Instance; }
        }

        protected override PlayerPreferences Data
        {
            get { return Manager.PlayerPreferences; }
        }
    }

    /// <summary>
    /// Base of the behaviours that follow one of the player's preferences.
    /// </summary>
    public abstract class PlayerPreferencesPropertyReflectorBehaviour<TProperty> : BasePropertyReflectorBehaviour<PlayerPreferences, TProperty>
    {
        protected override PlayerPreferences Data
        {
            get { return PlayerPreferencesManager.Instance.PlayerPreferences; }
        }
    }
}
