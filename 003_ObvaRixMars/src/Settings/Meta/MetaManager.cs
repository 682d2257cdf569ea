using System;
using UniRx;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Players.Match;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Net.Http.Requests.Players.Boxes;
using ObvaRix.Mars.Net.Http.Requests.Players.Cards;
using ObvaRix.Mars.Net.Http.Requests.Players.Match;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings.Meta
{
    /// <summary>
    /// The player's data: loads it and applies the server's replies to the shared MetaData.
    /// </summary>
    public class MetaManager
    {
        /// <summary>
        /// The place a debug save reports.
        /// </summary>
        private const int SavedPlace = 1;

        private static MetaManager instance;

        private readonly MetaData metaData = new MetaData();

        private MetaManager()
        {
        }

        public static MetaManager Instance
        {
            get { return instance ?? (instance = new MetaManager()); }
        }

        public MetaData MetaData
        {
            get { return metaData; }
        }

        /// <summary>
        /// Loads the player and applies its saved preferences, then the player, so that what follows
        /// the player (the level-up screen) compares with the saved preferences; emits the reply
        /// once and completes. For a new account the balances start over, so their first values
        /// log no earn or spend.
        /// </summary>
        public IObservable<BaseAuthResult> InitDataAsync(Account account, bool newAccount = false)
        {
            return Observable.Defer(() => Executor.Execute<BaseAuthResult>(new GetPlayerDataRequest(account), false))
                .Do(result =>
                {
                    if (newAccount)
                    {
                        metaData.ResetSoftAndHard();
                    }
                    PlayerPreferencesManager.Instance.Restore(result.PlayerMetaData.Settings, result.PlayerMetaData.Level);
                    metaData.UpdateValue(result.PlayerMetaData);
                });
        }

        /// <summary>
        /// The extra card a watched ad gives for an opened box.
        /// </summary>
        public IObservable<AdditionalCardDef> GetAdditionalCardAsync(BoxType boxType, LootDef loot)
        {
            return Executor.Execute<AdditionalCardDef>(new PostAdditionalCard(boxType, loot))
                .Do(reply => metaData.UpdateValue(reply, boxType));
        }

        public IObservable<CardUpgradeDef> UpdateCardAsync(BlueprintDef blueprint)
        {
            return Executor.Execute<CardUpgradeDef>(new GetCardUpdateRequest(blueprint.Item.Id))
                .Do(reply => metaData.UpdateValue(reply, blueprint));
        }

        /// <summary>
        /// Starts unlocking a locked box.
        /// </summary>
        public IObservable<BoxTapDef> TapBoxAsync(BoxDef box)
        {
            return Executor.Execute<BoxTapDef>(new GetBoxTapRequest(box.Id))
                .Do(reply => metaData.UpdateValue(reply));
        }

        /// <summary>
        /// Opens an unlocked box; its loot reaches the reveal through MetaData.BoxOpened.
        /// </summary>
        public IObservable<OpenBoxDef> OpenBoxAsync(BoxDef box)
        {
            return Executor.Execute<OpenBoxDef>(new GetOpenBoxRequest(box.Id))
                .Do(reply => metaData.UpdateValue(reply, box.Type));
        }

        public IObservable<SkipCostDef> GetSkipCostAsync(BoxDef box)
        {
            return Executor.Execute<SkipCostDef>(new GetCostForSkipTime(box.Id));
        }

        /// <summary>
        /// The request declares OpenBoxDef, but its reply is only the player, read as the type
        /// that MetaData takes.
        /// </summary>
        public IObservable<BoxSkipTimeByHardDef> SkipBoxByHardAsync(BoxDef box)
        {
            return Executor.Execute<BoxSkipTimeByHardDef>(new GetBoxSkipTimeByHard(box.Id))
                .Do(reply => metaData.UpdateValue(reply, box.Type));
        }

        /// <summary>
        /// Takes the ad's time off a box's timer; read as SkipBoxByHardAsync reads its reply.
        /// </summary>
        public IObservable<BoxSkipTimeViaAd> SkipBoxViaAdAsync(BoxDef box)
        {
            return Executor.Execute<BoxSkipTimeViaAd>(new GeBoxSkipTimeViaAdRequest(box.Id))
                .Do(reply => metaData.UpdateValue(reply, box.Type));
        }

        /// <summary>
        /// Spends the victory points on the box announced as next.
        /// </summary>
        public IObservable<BoxSpawnDef> SpawnBoxAsync()
        {
            return Executor.Execute<BoxSpawnDef>(new GetBoxSpawnRequest())
                .Do(reply => metaData.UpdateValue(reply));
        }

        /// <summary>
        /// Saves a finished match on the server and counts the save.
        /// </summary>
        public void MatchSave()
        {
            Executor.Execute<MachSaveDef>(new PutMatchSaveRequest(new MatchSaveForward {Place = SavedPlace}))
                .Subscribe(reply =>
                {
                    metaData.UpdateValue(reply);
                    metaData.CountGameSave++;
                }, WxLogger.Err);
        }
    }
}
