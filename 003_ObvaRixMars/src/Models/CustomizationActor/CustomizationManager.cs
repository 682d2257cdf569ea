using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Customization;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.CustomizationActor
{
    /// <summary>
    /// The skins on offer and which of them the player may wear.
    /// </summary>
    public class CustomizationManager
    {
        private static CustomizationManager instance;

        private SkinDef[] skins = new SkinDef[0];

        private CustomizationManager()
        {
        }

        public static CustomizationManager Instance
        {
            get { return instance ?? (instance = new CustomizationManager()); }
        }

        public IEnumerable<SkinDef> GetAvalibleSkins
        {
            get { return skins; }
        }

        /// <summary>
        /// Loads the skins, then puts back any worn skin that may not be worn; emits once and
        /// completes.
        /// </summary>
        public IObservable<Unit> InitAsync()
        {
            return Observable.Defer(() => Executor.Execute<SkinsDef>(new GetSkinsRequest(), false))
                .Select(reply =>
                {
                    skins = reply.Skins ?? new SkinDef[0];
                    MetaManager.Instance.MetaData.UpdatedSkins();
                    return Unit.Default;
                });
        }

        /// <summary>
        /// False for a skin not on offer or not owned, and before the skins are loaded.
        /// </summary>
        public bool IsCanUseSkin(string name)
        {
            return skins.Any(x => x.Name == name && x.CanUse);
        }

        public void BuySkin(SkinDef skin)
        {
            Executor.Execute<BuySkinDef>(new PostBuySkinRequest(skin))
                .Subscribe(reply =>
                {
                    skin.CanUse = true;
                    MetaManager.Instance.MetaData.UpdateValue(reply, skin);
                }, WxLogger.Err);
        }
    }
}
