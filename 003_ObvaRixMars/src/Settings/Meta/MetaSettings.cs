using System;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Models.Players;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players;

namespace ObvaRix.Mars.Settings.Meta
{
    /// <summary>
    /// The game's config from the server. It is kept in the player's prefs with its checksum, so
    /// the server can answer "not modified" and the kept copy is used.
    /// </summary>
    public static class MetaSettings
    {
        private const string ConfigKey = "meta_config";

        public static MetaSettingsDef Settings { get; private set; }

        /// <summary>
        /// Loads the config, then emits the account once and completes.
        /// </summary>
        public static IObservable<Account> InitDataAsync(Account account)
        {
            return Observable.Defer(() =>
            {
                var cached = CachedConfig();
                var hash = cached != null ? cached.Hash : null;
                return Executor.Execute(new GetPlayerConfig(account, hash), false)
                    .Select(wrapper =>
                    {
                        var config = wrapper.IsEmpty() ? cached : Json.FromJson<ConfigDataDef>(wrapper.Bytes);
                        if (!wrapper.IsEmpty())
                        {
                            PlayerPrefs.SetString(ConfigKey, config.AsJsonString());
                            PlayerPrefs.Save();
                        }

                        Settings = config.MetaSettings;
                        return account;
                    });
            });
        }

        /// <summary>
        /// The medkits among the player's equipment; none for no equipment.
        /// </summary>
        public static int GetMedkitCount(PlayerEquipmentDef[] equipments)
        {
            if (equipments == null || Settings == null)
            {
                return 0;
            }

            var medkitId = Settings.CommonSettings.MedkitItemId;
            return equipments
                .Where(x => x.InternalRootFormula != null && x.InternalRootFormula.RootItemDefId == medkitId)
                .Sum(x => x.Count);
        }

        private static ConfigDataDef CachedConfig()
        {
            var json = PlayerPrefs.GetString(ConfigKey, null);
            return string.IsNullOrEmpty(json) ? null : Json.FromJson<ConfigDataDef>(json);
        }
    }
}
