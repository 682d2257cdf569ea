using System.Linq;
using UniRx;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings.Player
{
    /// <summary>
    /// The player's preferences: restored from the player the server sends and saved back with
    /// the player's look.
    /// </summary>
    public class PlayerPreferencesManager
    {
        private static PlayerPreferencesManager instance;

        private readonly PlayerPreferences playerPreferences = new PlayerPreferences();

        private PlayerPreferencesManager()
        {
        }

        public static PlayerPreferencesManager Instance
        {
            get { return instance ?? (instance = new PlayerPreferencesManager()); }
        }

        public PlayerPreferences PlayerPreferences
        {
            get { return playerPreferences; }
        }

        /// <summary>
        /// Takes the saved preferences. Without a saved level the current one counts as seen, so
        /// only a later rise shows the level-up screen.
        /// </summary>
        public void Restore(PlayerPreferencesDef saved, int level)
        {
            saved = saved ?? new PlayerPreferencesDef();
            if (saved.PreviousLevel == null)
            {
                saved.PreviousLevel = level;
            }
            playerPreferences.Restore(saved);
        }

        public void SavePlayerPreferences()
        {
            var metaData = MetaManager.Instance.MetaData;
            var newItems = (metaData.Cards ?? Enumerable.Empty<Models.Meta.RequestModels.BlueprintDef>())
                .Where(x => x.IsNew)
                .Select(x => x.Item.Id)
                .ToArray();
            var save = metaData.ToPlayerSettingsDef();
            save.Settings = PlayerPreferences.ToDef(newItems);
            Executor.Execute<PlayerSavedDef>(new PutPlayerRequest(save), false)
                .Subscribe(metaData.UpdateValue, WxLogger.Err);
        }
    }
}
