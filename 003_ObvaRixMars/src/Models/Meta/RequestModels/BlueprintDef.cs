/*
 * Represents one held card. Its settings item id and copy count come from JSON and are resolved
 * lazily against global MetaSettings into an item, a rarity token and a rarity pattern. The
 * pattern's step tables, keyed by target level, give the cards and soft currency needed to level
 * up, the maximum level and the total cards invested. IsNew raises UpdatedNewStatus only when its
 * value changes, and CheckIsNew sets it by comparing with a previous card array.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;
using ItemDef = ObvaRix.Mars.Engine.Models.Settings.ItemDef;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class BlueprintDef : IJsonSerializable
    {
        [JsonIgnore] 
        private TokenModelDef token;
        
        [JsonIgnore] 
        private ItemDef item;
        
        [JsonIgnore] 
        public bool IsUsing;
        
        [JsonIgnore] 
        public bool IsNewCard;
        
		[JsonProperty("id")]
		private string ItemId { get; set; }

		[JsonProperty("count")]
		public long Count { get; private set; }

		
		public event Action UpdatedNewStatus;

		[JsonIgnore]
        public bool IsNew
        {
            get { return IsNewCard;}
            set
            {
                if (IsNewCard == value) return;
                
                IsNewCard = value;
                UpdatedNewStatus?.Invoke();
            }
        }

		[JsonIgnore]
		public ItemDef Item
		{
			get
			{
				if (null == item)
				{
					// The cache is stored only on success, so a missing id scans the settings
					// again and logs on every read.
					item = MetaSettings.Settings.Items.FirstOrDefault(x => x.Id != null && Equals(x.Id, this.ItemId));
                }

                if(null == item)  WxLogger.Err($"Do not found  id '{ this.ItemId}'");

                return item;
            }
        }

		[JsonIgnore]
		public TokenModelDef Token => token ?? (token = MetaSettings.Settings.RarityTokens.GetToken(Item.Id));

		[JsonIgnore]
		public int Level => Item.Level;

		[JsonIgnore]
		public int CountCardForNextLevel
		{
			get
			{
				var patern = MetaSettings.Settings.RarityPatterns.GetRarityPatern(Token.Rarity);
                var level = Level + 1;
                // The table is keyed by the level being reached. For example, at Level 2 the step
                // for key 3 is returned. A missing key leaves cardCount at 0, and CanUpdate then
                // holds for any Count.
                patern.CardsSteps.TryGetValue(level, out var cardCount);
				return cardCount;
			}
		}
		
		[JsonIgnore]
		public bool CanUpdate => CountCardForNextLevel <= Count;

		[JsonIgnore]
		public int CountSoftForNextLevel
		{
			get
			{
				var patern = MetaSettings.Settings.RarityPatterns.GetRarityPatern(Token.Rarity);
                var level = Level + 1;
                // Same lookup against the soft-currency table; a missing next-level key gives a
                // cost of 0.
                patern.SoftSteps.TryGetValue(level, out var cost);
				return cost;
			}
		}

		[JsonIgnore]
		public int MaxLevel => MetaSettings.Settings.RarityPatterns.GetRarityPatern(Token.Rarity).CardsSteps
			.Where(x => 0 != x.Value).Max(x => x.Key);

		[JsonIgnore]
		public WeaponDetailDef CurrentDetail => GetDetailForItemId(Item.Id);

		private static WeaponDetailDef GetDetailForItemId(string itemId)
		{
			return MetaSettings.Settings.WeaponDetails.FirstOrDefault(x => Equals(x.Id, itemId));
		}
		
		[JsonIgnore]
		public WeaponDetailDef UpdatedDetail
		{
			get
			{
				// When there is no next-level item, this falls back to the current item, so on the
				// last level it returns the current detail.
				var item = Item;
				var newItem = null != item ? GetNextItem(item) : null;
				newItem = newItem ?? item;
				return GetDetailForItemId(newItem?.Id);
			}
		}

		public ItemDef GetNextItem()
		{
			// Reads the cached field, not the Item property, so it returns null until Item has
			// been read at least once.
			return null != item ? GetNextItem(item) : null;
		}

		private static ItemDef GetNextItem(ItemDef item)
		{
			// The next item shares RootId and sits exactly one level higher.
			return MetaSettings.Settings.Items.FirstOrDefault(x => x.Level == item.Level + 1 && Equals(x.RootId, item.RootId));
		}

		private BlueprintDef()
		{
		}

		public static BlueprintDef GetUnAvalibleCard(string rootIdBlueprin)
		{
            // A zero-count card for the given id. IsUnavailable then depends on that item having
            // Level 1.
            BlueprintDef def =new BlueprintDef{ItemId = rootIdBlueprin,Count = 0};
			return def;
		}

		public void CheckIsNew(BlueprintDef[] oldItems)
		{
            // An old card with the same Token counts as a match; with no match the card is marked
            // new.
            var sameToken = oldItems.FirstOrDefault(x => x.Token == Token);
            
            IsNew = sameToken == null;

			if (IsNew || sameToken == null) return;
			
            // With a match, the old flag is carried over. The card also becomes new when it just
            // crossed into CanUpdate, for example old Count 2 below a step of 4, and now 4.
            IsNew = sameToken.IsNew;
            
            if (!IsNew && !sameToken.CanUpdate && CanUpdate) IsNew = true;
		}

		public bool IsUnavailable => Count == 0 && Level == 1;

		public int LevelAvailable => Token.PlayerAvailable;

		/// <summary>
		/// Adds the card steps spent on upgrades, those leading to levels 2 up to the current one, to
		/// the copies held (step 1 is the first copy, still held); for example steps 2 and 4 leading
		/// to levels 2 and 3, at level 3 with 5 held, give 11.
		/// </summary>
		public long AllCardCount
		{
			get
			{
                var patern = MetaSettings.Settings.RarityPatterns.GetRarityPatern(Token.Rarity);
                // Skips key 1 and adds steps for levels 2 through Level. Steps {2:2, 3:4} at Level
                // 3 give 6.
                long sum = patern.CardsSteps.Where(x => x.Key > 1 && x.Key <= Level).Sum(x => x.Value);
                sum += Count;
				return sum;
			}
		}

		private void DebugCheckCardsLevel()
		{
			// Logs when an available card's required player level is above the player's current
			// PowerLevel.
			if (!IsUnavailable && LevelAvailable > MetaManager.Instance.MetaData.PowerLevel)
			{
				WxLogger.Err($"Blueprint {ItemId} must be unavalible levelAvalible {LevelAvailable} Current Level {MetaManager.Instance.MetaData.PowerLevel}");
			}
		}
    }
}
