/*
 * Keeps the client's copy of the player's meta state (currencies, level, power, cards, boxes,
 * skins, name and counters) and raises a property-change notification whenever a property actually
 * changes. Server response objects are fed into the UpdateValue overloads, and each overload
 * copies the subset of player fields that its response affects through the property setters. The
 * Soft and Hard setters log gain or spend deltas to analytics, and the skin setters remember the
 * last usable skin so UpdatedSkins can fall back to it. Several overloads compare the current
 * currency and medkit values with the incoming ones before assigning them, so they can play reward
 * sounds. Box-related overloads raise BoxOpened. Blueprint lists pass through HandlingNewCards or
 * UpdatedWithSavedNewItems, which drop entries with a null Item and set the IsNew flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Players.Match;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using UniRx;
using Sound = ObvaRix.Mars.Scenes.SharedElements.Sounds.Sound;

namespace ObvaRix.Mars.Models.Meta
{
    public class MetaData : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the loot and box type when a response contains an opened box: an offer
        /// purchase, an OpenBoxDef, a wheel reward that maps to a box, or a chest product. It is
        /// invoked only when there is a subscriber.
        /// </summary>
        public event Action<Tuple<LootDef, BoxType>> BoxOpened;

        private int level;
        private int powerPoints;
        /// <summary>
        /// Currencies are kept in SecretLongNumber holders. WasSet tells the setters whether a
        /// value has been stored before, so the first assignment is not logged as a gain or spend.
        /// </summary>
        private SecretLongNumber hard;
        private SecretLongNumber soft;
        private int aidKitCount;
        private int victoryPoints;
        private int experience;
        private int nicknameChangeCount;
        private int powerLevel;
        private int health;
        private IEnumerable<BlueprintDef> cards;
        private IEnumerable<BoxDef> boxes;
        private BoxType nextBoxType;
        private int gameCount;
        private int rceivedPoints;
        private SkinDef[] skins;
        private BodySkin body;
        private HeadSkin head;
        private LegsSkin legs;
        private SpraySkin spray;
        private string userName;
        /// <summary>
        /// Each previous*Skin field holds the last skin of its slot that passed IsCanUse at the
        /// moment it was replaced. UpdatedSkins reverts to these fields.
        /// </summary>
        private BodySkin previousBodySkin;
        private HeadSkin previousHeadSkin;
        private LegsSkin previousLegsSkin;
        private SpraySkin previousSpraySkin;
        private int ratingPoints;
        private string code;

        public string Code
        {
            get { return code; }
            private set
            {
                if (value == code)
                    return;
                code = value;
                OnPropertyChanged();
            }
        }

        public int RatingPoints
        {
            get { return ratingPoints; }
            private set
            {
                if (value == ratingPoints)
                    return;
                ratingPoints = value;
                OnPropertyChanged();
            }
        }

        public int Level
        {
            get { return level; }
            private set
            {
                if (value == level)
                    return;
                level = value;
                OnPropertyChanged();
            }
        }

        public int PowerPoints
        {
            get { return powerPoints; }
            private set
            {
                if (value == powerPoints)
                    return;
                powerPoints = value;
                OnPropertyChanged();
            }
        }

        public int GameCount
        {
            get { return gameCount; }
            set
            {
                if (value == gameCount)
                    return;
                gameCount = value;
                OnPropertyChanged();
            }
        }

        public int RceivedPoints
        {
            get { return rceivedPoints; }
            set
            {
                if (value == rceivedPoints)
                    return;
                rceivedPoints = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// On the first assignment the value is only stored. After that, unchanged values are
        /// ignored, and a change logs the signed difference. For example, going from 100 to 70
        /// gives a diff of -30 and calls LogSpentSoft, while going from 70 to 120 gives +50 and
        /// calls LogGetSoft. A zero diff never reaches the logging branch.
        /// </summary>
        public long Soft
        {
            get { return soft.Value; }
            private set
            {
                if (!soft.WasSet || value != soft.Value)
                {
                    if (soft.WasSet)
                    {
                        var diff = value - soft.Value;
                        if (diff >= 0)
                        {
                            AnalyticsWrapper.LogGetSoft(diff, AnalyticEvents.GetSoft);
                        }
                        else
                        {
                            AnalyticsWrapper.LogSpentSoft(diff, AnalyticEvents.SpendSoft);
                        }

                        AnalyticsWrapper.UpdateUserDataIfNeeded();
                    }


                    soft.Value = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Works the same as Soft but with the gem analytics events. A change from 20 to 25 logs +5
        /// through LogGetHard before the new value is stored.
        /// </summary>
        public long Hard
        {
            get { return hard.Value; }
            private set
            {
                if (!hard.WasSet || value != hard.Value)
                {
                    if (hard.WasSet)
                    {
                        var diff = value - hard.Value;
                        if (diff >= 0)
                        {
                            AnalyticsWrapper.LogGetHard(diff, AnalyticEvents.GetHard);
                        }
                        else
                        {
                            AnalyticsWrapper.LogSpentHard(diff, AnalyticEvents.SpendHard);
                        }

                        AnalyticsWrapper.UpdateUserDataIfNeeded();
                    }

                    hard.Value = value;
                    OnPropertyChanged();
                }
            }
        }

        public IEnumerable<BlueprintDef> Cards
        {
            get { return cards; }
            private set
            {
                // Blueprints whose Item is null are removed before storing. A null value throws
                // from Where. Because a fresh array is built here, the reference comparison below
                // never matches the stored array, so every assignment raises the notification.
                var newCards = value.Where(x => null != x.Item).ToArray();
                if (Equals(newCards, cards))
                    return;
                cards = newCards;
                OnPropertyChanged();
            }
        }

        public IEnumerable<BoxDef> Boxes
        {
            get { return boxes; }
            private set
            {
                // object.Equals is reference identity for arrays and lists, so a new collection
                // with the same boxes still counts as a change.
                if (Equals(value, boxes))
                    return;
                boxes = value;
                OnPropertyChanged();
            }
        }

        public int AidKitCount
        {
            get { return aidKitCount; }
            private set
            {
                if (value == aidKitCount)
                    return;
                aidKitCount = value;
                OnPropertyChanged();
            }
        }

        public int VictoryPoints
        {
            get { return victoryPoints; }
            private set
            {
                if (value == victoryPoints)
                    return;
                victoryPoints = value;
                OnPropertyChanged();
            }
        }

        public int Experience
        {
            get { return experience; }
            private set
            {
                if (value == experience)
                    return;
                experience = value;
                OnPropertyChanged();
            }
        }

        public int NicknameChangeCount
        {
            get { return nicknameChangeCount; }
            private set
            {
                if (value == nicknameChangeCount)
                    return;
                nicknameChangeCount = value;
                OnPropertyChanged();
            }
        }

        public int PowerLevel
        {
            get { return powerLevel; }
            private set
            {
                if (value == powerLevel)
                    return;
                powerLevel = value;
                OnPropertyChanged();
            }
        }

        public BoxType NextBoxType
        {
            get { return nextBoxType; }
            private set
            {
                if (value == nextBoxType)
                    return;
                nextBoxType = value;
                OnPropertyChanged();
            }
        }

        public int Health
        {
            get { return health; }
            private set
            {
                if (value == health)
                    return;
                health = value;
                OnPropertyChanged();
            }
        }

        public SkinDef[] Skins
        {
            get { return skins; }
            private set
            {
                // Reference comparison, so a newly received array always replaces the old one and
                // notifies.
                if (Equals(value, skins))
                    return;
                skins = value;
                OnPropertyChanged();
            }
        }

        public BodySkin Body
        {
            get { return body; }
            set
            {
                if (value == body) return;

                // The outgoing skin is remembered only if it is still usable. A skin that fails
                // IsCanUse is never stored as the fallback.
                var isCan = body.IsCanUse();
                if (isCan)
                {
                    previousBodySkin = body;
                }

                body = value;
                OnPropertyChanged();
            }
        }

        public HeadSkin Head
        {
            get { return head; }
            set
            {
                if (value == head) return;

                // Same fallback rule as Body: only a usable outgoing head skin becomes the
                // previous one.
                var isCan = head.IsCanUse();
                if (isCan)
                {
                    previousHeadSkin = head;
                }

                head = value;
                OnPropertyChanged();
            }
        }

        public LegsSkin Legs
        {
            get { return legs; }
            set
            {
                if (value == legs) return;

                // Same fallback rule as Body, for legs.
                var isCan = legs.IsCanUse();
                if (isCan)
                {
                    previousLegsSkin = legs;
                }

                legs = value;
                OnPropertyChanged();
            }
        }

        public SpraySkin Spray
        {
            get { return spray; }
            set
            {
                if (value == spray) return;

                // Same fallback rule as Body, for the spray.
                var isCan = spray.IsCanUse();
                if (isCan)
                {
                    previousSpraySkin = spray;
                }

                spray = value;
                OnPropertyChanged();
            }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                if (value == userName)
                    return;
                userName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Not backed by a field. The value is read from and written to PrefsStorage.Instance, and
        /// the notification fires only when the stored value changes.
        /// </summary>
        public int CountGameSave
        {
            get
            {
                return PrefsStorage.Instance.CountGameSave;
            }
            set
            {
                if (value == PrefsStorage.Instance.CountGameSave)
                    return;

                PrefsStorage.Instance.CountGameSave = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Full sync from a player snapshot, touching nearly every property. NextBoxType is
        /// overwritten only when the snapshot carries a real type, so None keeps the current one.
        /// UpdateUserDataIfNeeded runs last so that analytics sees the final values.
        /// </summary>
        public void UpdateValue(PlayerMetaDataDef playerMetaData)
        {
            PowerLevel = playerMetaData.PowerLevel;
            Body = playerMetaData.Body;
            Head = playerMetaData.Head;
            Legs = playerMetaData.Legs;
            Spray = playerMetaData.Spray;
            UserName = playerMetaData.UserName;
            Code = playerMetaData.Code;
            Level = playerMetaData.Level;
            PowerPoints = playerMetaData.Power;
            Soft = playerMetaData.Soft;
            RatingPoints = playerMetaData.RatingPoints;
            // The saved NewItems ids from the snapshot's settings mark the matching cards as new
            // again.
            Cards = UpdatedWithSavedNewItems(playerMetaData.Blueprints, playerMetaData.Settings.NewItems);
            Boxes = playerMetaData.Boxes;
            Hard = playerMetaData.Hard;
            Experience = playerMetaData.Experience;
            NicknameChangeCount = playerMetaData.NicknameChangeCount;
            VictoryPoints = playerMetaData.VictoryPoints;
            if (playerMetaData.NextBoxType != BoxType.None)
                NextBoxType = playerMetaData.NextBoxType;
            Health = playerMetaData.Health;
            RceivedPoints = playerMetaData.ReceivedPoints;
            GameCount = playerMetaData.GameCount;
            // The medkit count is derived from the equipment list by MetaSettings rather than sent
            // as a number.
            AidKitCount = MetaSettings.GetMedkitCount(playerMetaData.Equipments);
            Skins = playerMetaData.Skins;
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        /// <summary>
        /// The nickname-change log runs before any assignment, so it receives the Hard balance and
        /// the user name from before the change. The following Hard and Soft assignments then log
        /// their own deltas through the setters.
        /// </summary>
        public void UpdateValue(PlayerNickNameUpdatedDef savedPlayer)
        {
            AnalyticsWrapper.LogChangeNickname(savedPlayer, Hard, userName);
            var playerData = savedPlayer.PlayerMetaData;
            UserName = playerData.UserName;
            Hard = playerData.Hard;
            NicknameChangeCount = playerData.NicknameChangeCount;
            Soft = playerData.Soft;
        }

        /// <summary>
        /// A save response only affects the name and the four equipped skins. Currencies and cards
        /// are left untouched.
        /// </summary>
        public void UpdateValue(PlayerSavedDef savedPlayer)
        {
            var playerData = savedPlayer.PlayerMetaData;
            UserName = playerData.UserName;
            Body = playerData.Body;
            Head = playerData.Head;
            Legs = playerData.Legs;
            Spray = playerData.Spray;
        }

        /// <summary>
        /// The purchase is logged with the Soft and Hard balances from before the purchase. The
        /// equipped skins and the user name are not updated from this response.
        /// </summary>
        public void UpdateValue(BuySkinDef buySkin, SkinDef skin)
        {
            AnalyticsWrapper.LogBuySkinPurchase(buySkin, skin, Soft, Hard);
            var lastPlayerMeta = buySkin.PlayerMetaData;
            PowerLevel = lastPlayerMeta.PowerLevel;
            Level = lastPlayerMeta.Level;
            PowerPoints = lastPlayerMeta.Power;
            Soft = lastPlayerMeta.Soft;
            Cards = UpdatedWithSavedNewItems(lastPlayerMeta.Blueprints, lastPlayerMeta.Settings.NewItems);
            Boxes = lastPlayerMeta.Boxes;
            Hard = lastPlayerMeta.Hard;
            Experience = lastPlayerMeta.Experience;
            NicknameChangeCount = lastPlayerMeta.NicknameChangeCount;
            VictoryPoints = lastPlayerMeta.VictoryPoints;
            if (lastPlayerMeta.NextBoxType != BoxType.None)
                NextBoxType = lastPlayerMeta.NextBoxType;
            Health = lastPlayerMeta.Health;
            RceivedPoints = lastPlayerMeta.ReceivedPoints;
            GameCount = lastPlayerMeta.GameCount;
            AidKitCount = MetaSettings.GetMedkitCount(lastPlayerMeta.Equipments);
            Skins = lastPlayerMeta.Skins;
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        /// <summary>
        /// Logged with the balances from before the purchase. Apart from RatingPoints and Code, it
        /// mirrors the full sync.
        /// </summary>
        public void UpdateValue(ShopBuyUpdatedDef buyOffer, OfferDef offer)
        {
            AnalyticsWrapper.LogBuyActionPurchase(buyOffer, offer, Soft, Hard);
            var lastPlayerMeta = buyOffer.PlayerMetaData;
            Body = lastPlayerMeta.Body;
            Head = lastPlayerMeta.Head;
            Legs = lastPlayerMeta.Legs;
            Spray = lastPlayerMeta.Spray;
            UserName = lastPlayerMeta.UserName;
            Level = lastPlayerMeta.Level;
            PowerLevel = lastPlayerMeta.PowerLevel;
            PowerPoints = lastPlayerMeta.Power;
            Soft = lastPlayerMeta.Soft;
            Cards = UpdatedWithSavedNewItems(lastPlayerMeta.Blueprints, lastPlayerMeta.Settings.NewItems);
            Boxes = lastPlayerMeta.Boxes;
            Hard = lastPlayerMeta.Hard;
            Experience = lastPlayerMeta.Experience;
            NicknameChangeCount = lastPlayerMeta.NicknameChangeCount;
            VictoryPoints = lastPlayerMeta.VictoryPoints;
            if (lastPlayerMeta.NextBoxType != BoxType.None)
                NextBoxType = lastPlayerMeta.NextBoxType;
            Health = lastPlayerMeta.Health;
            RceivedPoints = lastPlayerMeta.ReceivedPoints;
            GameCount = lastPlayerMeta.GameCount;
            AidKitCount = MetaSettings.GetMedkitCount(lastPlayerMeta.Equipments);
            Skins = lastPlayerMeta.Skins;

            // The offer's loot is always reported as a Premium2 box, whatever the offer is. The
            // LogOpenBox call sits inside the subscriber check together with the event.
            if (BoxOpened != null)
            {
                BoxOpened(new Tuple<LootDef, BoxType>(buyOffer.Loot, BoxType.Premium2));
                AnalyticsWrapper.LogOpenBox(BoxType.Premium2, buyOffer.Loot);
            }

            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(BoxSpawnDef boxSpawn)
        {
            // The box type is captured before NextBoxType is overwritten, so the spawn log reports
            // the type that has just spawned. Unlike the full sync, NextBoxType is assigned here
            // even when it is None.
            var lastBoxType = NextBoxType;
            VictoryPoints = boxSpawn.PlayerMetaData.VictoryPoints;
            NextBoxType = boxSpawn.PlayerMetaData.NextBoxType;
            Boxes = boxSpawn.PlayerMetaData.Boxes;
            AnalyticsWrapper.LogSpawnBox(lastBoxType);
        }

        public void UpdateValue(BoxTapDef boxTap)
        {
            // Tapping a box only changes the box list, for example its timer state.
            Boxes = boxTap.PlayerMetaData.Boxes;
        }

        public void UpdateValue(BoxSkipTimeByHardDef skipTimeDef, BoxType boxType)
        {
            // The skip is logged with the gem balance from before the spend. The Hard setter then
            // logs the spend delta separately.
            AnalyticsWrapper.LogSkipTime(skipTimeDef, boxType, Hard);
            Boxes = skipTimeDef.PlayerMetaData.Boxes;
            Hard = skipTimeDef.PlayerMetaData.Hard;
        }

        public void UpdateValue(BoxSkipTimeViaAd skipTime, BoxType boxType)
        {
            // An ad-paid skip changes only the boxes, so no currency is updated.
            AnalyticsWrapper.LogSkipTime(skipTime, boxType, Hard);
            Boxes = skipTime.PlayerMetaData.Boxes;
        }

        public void UpdateValue(CardUpgradeDef cardUpgrade, BlueprintDef blueprint)
        {
            // The cost is computed as the new Soft minus the current Soft, before Soft is
            // assigned. For example, 300 - 500 gives -200. The order of these lines matters,
            // because after the assignment the difference would be 0.
            AnalyticsWrapper.LogUpgradeBlueprint(blueprint, cardUpgrade.PlayerMetaData.Soft - Soft);
            PowerLevel = cardUpgrade.PlayerMetaData.PowerLevel;
            PowerPoints = cardUpgrade.PlayerMetaData.Power;
            Soft = cardUpgrade.PlayerMetaData.Soft;
            // No loot is passed here, so new-card flags are carried over by Token match only.
            Cards = HandlingNewCards(Cards, cardUpgrade.PlayerMetaData.Blueprints);
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(OpenBoxDef openBox, BoxType boxType)
        {
            // The loot is passed to HandlingNewCards so that cards granted by this box get their
            // IsNew flag checked. The caller supplies boxType, because it is used both for the
            // event and for the log.
            Soft = openBox.PlayerMetaData.Soft;
            PowerLevel = openBox.PlayerMetaData.PowerLevel;
            PowerPoints = openBox.PlayerMetaData.Power;
            Cards = HandlingNewCards(Cards, openBox.PlayerMetaData.Blueprints, openBox.Loot);
            Boxes = openBox.PlayerMetaData.Boxes;
            if (BoxOpened != null)
                BoxOpened(new Tuple<LootDef, BoxType>(openBox.Loot, boxType));
            AnalyticsWrapper.LogOpenBox(boxType, openBox.Loot);
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(AdditionalCardDef additionalCard, BoxType boxType)
        {
            // Only the card list changes, with the extra card's loot used for the new-flag check.
            Cards = HandlingNewCards(Cards, additionalCard.PlayerMetaData.Blueprints, additionalCard.Loot);
            AnalyticsWrapper.LogAdditionalCard(boxType, additionalCard);
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        /// <summary>
        /// Everything except the currencies and the medkit count is assigned first. Those three are
        /// assigned at the end, so that the sound checks below still compare the old values with
        /// the incoming ones.
        /// </summary>
        public void UpdateValue(TwistWheelReward twistWheelDef)
        {
            var lastMetaData = twistWheelDef.PlayerMetaData;
            Body = lastMetaData.Body;
            Head = lastMetaData.Head;
            Legs = lastMetaData.Legs;
            Spray = lastMetaData.Spray;
            Level = lastMetaData.Level;
            PowerPoints = lastMetaData.Power;
            PowerLevel = lastMetaData.PowerLevel;
            Cards = UpdatedWithSavedNewItems(lastMetaData.Blueprints, lastMetaData.Settings.NewItems);
            Boxes = lastMetaData.Boxes;
            Experience = lastMetaData.Experience;
            NicknameChangeCount = lastMetaData.NicknameChangeCount;
            VictoryPoints = lastMetaData.VictoryPoints;
            if (lastMetaData.NextBoxType != BoxType.None)
                NextBoxType = lastMetaData.NextBoxType;
            Health = lastMetaData.Health;
            RceivedPoints = lastMetaData.ReceivedPoints;
            GameCount = lastMetaData.GameCount;
            Skins = lastMetaData.Skins;
            var lastAidKitCount = MetaSettings.GetMedkitCount(lastMetaData.Equipments);
            // When the wheel item maps to a box type and someone listens, the loot is shown as an
            // opened box and no currency sounds play. Otherwise, each increased resource plays its
            // own sound. For example, Soft 100 against an incoming 150 plays BuyMoney.
            var boxType = twistWheelDef.Item.GetBoxType();
            if (boxType != BoxType.None && BoxOpened != null)
            {
                BoxOpened(new Tuple<LootDef, BoxType>(twistWheelDef.Loot, boxType));
                AnalyticsWrapper.LogOpenBox(boxType, twistWheelDef.Loot);
            }
            else
            {
                if (Soft < lastMetaData.Soft)
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMoney);
                if (Hard < lastMetaData.Hard)
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyGems);
                if (AidKitCount < lastAidKitCount)
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMedkit);
            }
            Hard = lastMetaData.Hard;
            Soft = lastMetaData.Soft;
            AidKitCount = lastAidKitCount;
        }

        /// <summary>
        /// A match result updates progress and currencies. NextBoxType is assigned even when it is
        /// None, and the medkit count is kept as is when the response carries no equipment list.
        /// </summary>
        public void UpdateValue(MachSaveDef machSave)
        {
            VictoryPoints = machSave.PlayerMetaData.VictoryPoints;
            Level = machSave.PlayerMetaData.Level;
            Experience = machSave.PlayerMetaData.Experience;
            NicknameChangeCount = machSave.PlayerMetaData.NicknameChangeCount;
            NextBoxType = machSave.PlayerMetaData.NextBoxType;
            Hard = machSave.PlayerMetaData.Hard;
            Soft = machSave.PlayerMetaData.Soft;
            Health = machSave.PlayerMetaData.Health;
            if (machSave.PlayerMetaData.Equipments != null)
                AidKitCount = MetaSettings.GetMedkitCount(machSave.PlayerMetaData.Equipments);
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(UseGiftDef getGift)
        {
            var playerMetaData = getGift.PlayerMetaData;
            // With no equipment list, the current count is reused, so the medkit sound check
            // compares equal values and stays silent.
            var lastAidKitCount = playerMetaData.Equipments == null
                ? AidKitCount
                : MetaSettings.GetMedkitCount(playerMetaData.Equipments);
            // The sounds are decided from the differences before assigning. If Hard or Soft were
            // assigned first, these comparisons would always be false.
            if (Soft < playerMetaData.Soft)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMoney);
            if (Hard < playerMetaData.Hard)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyGems);
            if (AidKitCount < lastAidKitCount)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMedkit);
            Hard = playerMetaData.Hard;
            Soft = playerMetaData.Soft;
            AidKitCount = lastAidKitCount;
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(ShopBuyUpdatedDef purchaseUpdated, ShopProductDef product)
        {
            // The purchase is logged with the pre-purchase balances. lastHard keeps the old gem
            // count for the in-app sound check below, because Hard is overwritten immediately
            // afterwards.
            AnalyticsWrapper.LogMadePurchase(purchaseUpdated, product, Soft, Hard);
            var lastHard = Hard;

            Hard = purchaseUpdated.PlayerMetaData.Hard;
            Soft = purchaseUpdated.PlayerMetaData.Soft;
            PowerLevel = purchaseUpdated.PlayerMetaData.PowerLevel;
            // The extra user-data update runs only when power changes. Changes to Hard and Soft
            // already trigger it inside their setters.
            if (purchaseUpdated.PlayerMetaData.Power != PowerPoints)
            {
                PowerPoints = purchaseUpdated.PlayerMetaData.Power;
                AnalyticsWrapper.UpdateUserDataIfNeeded();
            }

            Cards = HandlingNewCards(Cards, purchaseUpdated.PlayerMetaData.Blueprints, purchaseUpdated.Loot);
            AidKitCount = MetaSettings.GetMedkitCount(purchaseUpdated.PlayerMetaData.Equipments);
            if (product.Type == ProductType.Currency)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMoney);
            // An in-app product plays the gem sound only if gems actually increased. Currency and
            // consumable products play their sounds unconditionally.
            if (product.Type == ProductType.Inapp && lastHard < purchaseUpdated.PlayerMetaData.Hard)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyGems);
            if (product.Type == ProductType.Consumable)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMedkit);

            if (product.Type == ProductType.Chest && BoxOpened != null)
            {
                // A chest product names its box type in product.Item, which is parsed into a
                // BoxType for the event and the log.
                var boxType = BoxTypeExtensions.GetBoxTypeFromString(product.Item);
                BoxOpened(new Tuple<LootDef, BoxType>(purchaseUpdated.Loot, boxType));
                AnalyticsWrapper.LogOpenBox(boxType, purchaseUpdated.Loot);
            }
        }

        /// <summary>
        /// A quest reward does a near-full sync. Each currency is compared with the incoming value
        /// just before it is assigned, so a raised Soft, Hard or medkit count plays its sound once.
        /// </summary>
        public void UpdateValue(QuestRevard questRevard)
        {
            var lastMetaData = questRevard.PlayerMetaData;
            Body = lastMetaData.Body;
            Head = lastMetaData.Head;
            Legs = lastMetaData.Legs;
            Spray = lastMetaData.Spray;
            UserName = lastMetaData.UserName;
            Level = lastMetaData.Level;
            PowerPoints = lastMetaData.Power;
            PowerLevel = lastMetaData.PowerLevel;
            RatingPoints = lastMetaData.RatingPoints;
            Cards = UpdatedWithSavedNewItems(lastMetaData.Blueprints, lastMetaData.Settings.NewItems);
            Boxes = lastMetaData.Boxes;
            Experience = lastMetaData.Experience;
            NicknameChangeCount = lastMetaData.NicknameChangeCount;
            VictoryPoints = lastMetaData.VictoryPoints;
            if (lastMetaData.NextBoxType != BoxType.None)
                NextBoxType = lastMetaData.NextBoxType;
            Health = lastMetaData.Health;
            RceivedPoints = lastMetaData.ReceivedPoints;
            GameCount = lastMetaData.GameCount;
            Skins = lastMetaData.Skins;

            if (Soft < lastMetaData.Soft)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMoney);
            Soft = lastMetaData.Soft;

            if (Hard < lastMetaData.Hard)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyGems);
            Hard = lastMetaData.Hard;

            var lastAidKitCount = MetaSettings.GetMedkitCount(lastMetaData.Equipments);
            if (AidKitCount < lastAidKitCount)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyMedkit);
            AidKitCount = lastAidKitCount;
        }

        /// <summary>
        /// Finds the current state of a box by Id in the latest Boxes list. It returns the default
        /// value when that box is no longer present, and it throws if oldchest is null.
        /// </summary>
        public BoxDef GetCurretChest(BoxDef oldchest)
        {
            return (Boxes.FirstOrDefault(x => x.Id.Equals(oldchest.Id)));
        }

        /// <summary>
        /// Writes to the holders directly, bypassing the setters, so no notification or analytics
        /// is produced by the reset.
        /// </summary>
        public void ResetSoftAndHard()
        {
            soft.ResetValue();
            hard.ResetValue();
        }

        /// <summary>
        /// Any equipped skin that is no longer usable is replaced by the remembered previous skin.
        /// The setter will not overwrite that fallback, because the outgoing skin fails IsCanUse.
        /// </summary>
        public void UpdatedSkins()
        {
            if (!Body.IsCanUse())
                Body = previousBodySkin;

            if (!Head.IsCanUse())
                Head = previousHeadSkin;

            if (!Legs.IsCanUse())
                Legs = previousLegsSkin;

            if (!Spray.IsCanUse())
                Spray = previousSpraySkin;
        }

        /// <summary>
        /// The skins are sent as their ToString names, together with the current nickname.
        /// </summary>
        public PlayerSaveDef ToPlayerSettingsDef()
        {
            return new PlayerSaveDef
            {
                BodySkin = Body.ToString(),
                HeadSkin = Head.ToString(),
                LegsSkin = Legs.ToString(),
                SpraySkin = Spray.ToString(),
                Nickname = UserName
            };
        }

        /// <summary>
        /// Returns the filtered new list and carries the IsNew state over from the old one. A null
        /// oldCards is treated as empty, while a null newCards throws. For example, with old cards
        /// [A marked new, B], loot [C] and new cards [A, B, C], CheckIsNew(old) runs on A and C but
        /// not on B. Without loot, the match is done by Token instead of Item Id.
        /// </summary>
        private IEnumerable<BlueprintDef> HandlingNewCards(IEnumerable<BlueprintDef> oldCards,
            IEnumerable<BlueprintDef> newCards, LootDef loot = null)
        {
            var oldCardsArray = (oldCards as BlueprintDef[]) ?? (oldCards ?? new BlueprintDef[0]).ToArray();
            var newCardsArray = (newCards as BlueprintDef[]) ?? newCards.ToArray();
            oldCardsArray = oldCardsArray.Where(x => null != x.Item).ToArray();
            newCardsArray = newCardsArray.Where(x => null != x.Item).ToArray();

            // This is a lazy query over oldCardsArray and is re-evaluated inside each Any call
            // below.
            var stillNewLabel = oldCardsArray.Where(x => x.IsNew);
            if (loot != null)
            {
                var cardsInLoot =
                    loot.Blueprints.Where(x => null != x.Item).ToArray();
                foreach (var c in
                    newCardsArray.Where(x => stillNewLabel.Any(y => Equals(y.Item.Id, x.Item.Id))
                                             || cardsInLoot.Any(y => Equals(y.Item.Id, x.Item.Id))))
                {
                    c.CheckIsNew(oldCardsArray);
                }
            }
            else
            {
                foreach (var c in
                    newCardsArray.Where(x => stillNewLabel.Any(y => y.Token == x.Token)))
                {
                    c.CheckIsNew(oldCardsArray);
                }
            }

            return newCardsArray;
        }

        /// <summary>
        /// Marks as new every card whose Item Id appears in the saved ids. Existing IsNew flags are
        /// never cleared, and the flags are set on the passed-in objects themselves. A null or
        /// empty id list leaves the flags unchanged.
        /// </summary>
        private static IEnumerable<BlueprintDef> UpdatedWithSavedNewItems(IEnumerable<BlueprintDef> cards,
            string[] itemsIds)
        {
            var cardsArray = (cards as BlueprintDef[]) ?? cards.ToArray();
            cardsArray = cardsArray.Where(x => null != x.Item).ToArray();

            if (itemsIds != null && itemsIds.Length > 0)
            {
                var result = cardsArray.Where(x => itemsIds.Contains(x.Item.Id));
                foreach (var blueprintDef in result)
                {
                    blueprintDef.IsNew = true;
                }
            }

            return cardsArray;
        }
    }
}
