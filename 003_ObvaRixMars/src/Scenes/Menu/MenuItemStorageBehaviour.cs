/*
 * Resolves menu sprites from arrays assigned in the inspector. Each public getter picks a
 * key-to-name dictionary and a sprite array, and FindSprite maps the key to a sprite name and then
 * searches the array for a sprite with exactly that name. An unknown key falls back to a
 * substitute name with a warning. A name missing from the array yields null after an error log.
 * Awake keeps the first instance as Instance and destroys the component on later copies, so
 * callers reach the lookups through Instance; flag icons skip the dictionaries and match names
 * case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Util;
using CustomizationActor = ObvaRix.Mars.Models.CustomizationActor;

namespace ObvaRix.Mars.Scenes.Menu
{
    public class MenuItemStorageBehaviour : MonoBehaviour
    {
        #region Singleton

        /// <summary>
        /// Set by the first Awake and null until then, so code reading it during another Awake can
        /// see null depending on script execution order.
        /// </summary>
        public static MenuItemStorageBehaviour Instance { get; private set; }

        private void Awake()
        {
            // A later copy destroys only this component, not its GameObject, and returns before
            // touching Instance, so the first copy keeps serving lookups.
            if (Instance != null && this != Instance)
            {
                Destroy(this);
                return;
            }

            Instance = this;
        }

        #endregion

        /// <summary>
        /// Returned as is by GetSoftIcon, with no name lookup.
        /// </summary>
        [SerializeField]
        private Sprite softIcon;
        /// <summary>
        /// Both rank arrays are resolved through rankIconsDictionary, so each must hold sprites
        /// named "1" to "6".
        /// </summary>
        [SerializeField]
        private Sprite[] rankIcons;
        [SerializeField]
        private Sprite[] bigRankIcons;
        /// <summary>
        /// Card and card-info arrays share cardIconsDictionary, so a token's sprite must carry the
        /// same name in both arrays.
        /// </summary>
        [SerializeField]
        private Sprite[] cardIcons;
        [SerializeField]
        private Sprite[] cardInfoIcons;
        [SerializeField]
        private Sprite[] customizationIcons;
        [SerializeField]
        private Sprite[] classIcons;
        [SerializeField]
        private Sprite[] boxIcons;
        [SerializeField]
        private Sprite[] boxBigIcons;
        [SerializeField]
        private Sprite[] shopIcons;
        [SerializeField]
        private Sprite[] shopOffersIcons;
        /// <summary>
        /// Searched only by GetFlagIcon, by sprite name.
        /// </summary>
        [SerializeField]
        private Sprite[] flagsIcons;
        [SerializeField]
        private Sprite[] dailyRevardIconSprites;
        /// <summary>
        /// One array serves soft, hard and chest wheel items, so it must contain every name from
        /// the three wheel dictionaries.
        /// </summary>
        [SerializeField]
        private Sprite[] wheelsItemSprites;
        [SerializeField]
        private Sprite[] tutorialItemSprites;

        /// <summary>
        /// Maps each token to the sprite name searched in cardIcons or cardInfoIcons; a token
        /// missing here gets a substitute sprite after a warning. Collection initializers call Add,
        /// so listing a key twice throws ArgumentException when the component is constructed; the
        /// same holds for every dictionary below.
        /// </summary>
        private readonly Dictionary<TokenType, string> cardIconsDictionary = new Dictionary<TokenType, string>
        {
            {TokenType.AssaultRiflem16, "wC_AssaultRiflem16"},
            {TokenType.MachinegunMG42, "wC_MachinegunMG42"},
            {TokenType.PistolPM, "wC_PistolPM"},
            {TokenType.PistolRevolver, "wC_PistolRevolver"},
            {TokenType.ShotgunbreakAction, "wC_ShotgunbreakAction"},
            {TokenType.SniperRifleScout, "wC_SniperRifleScout"},
            {TokenType.AssaultRifleAK, "wR_AssaultRifleAK"},
            {TokenType.Machinegun50BMG, "wR_Machinegun50BMG"},
            {TokenType.ShotgunsawOff, "wR_ShotgunsawOff"},
            {TokenType.SniperRifleAWP, "wR_SniperRifleAWP"},
            {TokenType.AssaultRifleSCAR, "wU_AssaultRifleSCAR"},
            {TokenType.MachinegunRPK, "wU_MachinegunRPK"},
            {TokenType.PistolDE, "wU_PistolDE"},
            {TokenType.ShotgunsemiAuto, "wU_ShotgunsemiAuto"},
            {TokenType.SniperRifleVSS, "wU_SniperRifleVSS"},
            {TokenType.SmgMP5, "wC_SmgMP5"},
            {TokenType.SmgUZI, "wC_SmgUZI"},
            {TokenType.SmgTompson, "wU_SmgTompson"},
            {TokenType.AssaultRifleTKB408, "wC_AssaultRifleTKB408"},
            {TokenType.MachinegunLewis, "wC_MachinegunLewis"},
            {TokenType.PistolGlock19, "wC_PistolGlock19"},
            {TokenType.ShotgunBoomstick, "wC_ShotgunBoomstick"},
            {TokenType.PistolLuger, "wR_PistolLuger"},
            {TokenType.MachinegunL86, "wR_MachinegunL86"},
            {TokenType.SmgVector, "wR_SmgVector"},
            {TokenType.SniperRifleHK241, "wR_SniperRifleHK241"},
            {TokenType.AssaultRifleHCAR, "wU_AssaultRifleHCAR"},
            {TokenType.ShotgunFabarm12, "wU_ShotgunFabarm12"},
            {TokenType.SmgPP2000, "wU_SmgPP2000"},
            {TokenType.SniperRifleVal, "wU_SniperRifleVal"}
        };

        /// <summary>
        /// Maps weapon classes to names searched in classIcons.
        /// </summary>
        private readonly Dictionary<WeaponType, string> classIconsDictionary = new Dictionary<WeaponType, string>
        {
            {WeaponType.Pistol, "PistolFilter"},
            {WeaponType.Shotgun, "ShotgunFilterIcon"},
            {WeaponType.Smg, "SubMgFilterIcon"},
            {WeaponType.Assault, "AssaultRifleFilterIcon"},
            {WeaponType.Sniper, "SniperRifleFilter"},
            {WeaponType.Machinegun, "MachineGunFilter"}
        };

        /// <summary>
        /// Keyed by Enum so one table holds head, legs, body and spray values. Boxed enums compare
        /// equal only when both type and value match, so values of different skin enums never
        /// collide even if their numbers do. A null key makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        private readonly Dictionary<Enum, string> customizationIconsDictionary = new Dictionary<Enum, string>
        {
            {CustomizationActor.HeadSkin.Head1a, "Head1a"},
            {CustomizationActor.HeadSkin.Head1aBeard1, "Head1aBeard1"},
            {CustomizationActor.HeadSkin.Head1aBeard2, "Head1aBeard2"},
            {CustomizationActor.HeadSkin.Head1b, "Head1b"},
            {CustomizationActor.HeadSkin.Head1bBeard1, "Head1bBeard1"},
            {CustomizationActor.HeadSkin.Head1bBeard2, "Head1bBeard2"},
            {CustomizationActor.HeadSkin.Head1c, "Head1c"},
            {CustomizationActor.HeadSkin.Head1cBeard1, "Head1cBeard1"},
            {CustomizationActor.HeadSkin.Head1cBeard2, "Head1cBeard2"},
            {CustomizationActor.HeadSkin.Head2a, "Head2a"},
            {CustomizationActor.HeadSkin.Head2aBeard1, "Head2aBeard1"},
            {CustomizationActor.HeadSkin.Head2aBeard2, "Head2aBeard2"},
            {CustomizationActor.HeadSkin.Head2aBeard3, "Head2aBeard3"},
            {CustomizationActor.HeadSkin.Head2b, "Head2b"},
            {CustomizationActor.HeadSkin.Head2bBeard1, "Head2bBeard1"},
            {CustomizationActor.HeadSkin.Head2bBeard2, "Head2bBeard2"},
            {CustomizationActor.HeadSkin.Head2bBeard3, "Head2bBeard3"},
            {CustomizationActor.HeadSkin.Head2c, "Head2c"},
            {CustomizationActor.HeadSkin.Head2cBeard1, "Head2cBeard1"},
            {CustomizationActor.HeadSkin.Head2cBeard2, "Head2cBeard2"},
            {CustomizationActor.HeadSkin.Head2cBeard3, "Head2cBeard3"}, 
            {CustomizationActor.HeadSkin.Head3a, "Head3a"},
            {CustomizationActor.HeadSkin.Head3aBeard1, "Head3aBeard1"},
            {CustomizationActor.HeadSkin.Head3aBeard2, "Head3aBeard2"},
            {CustomizationActor.HeadSkin.Head3aBeard3, "Head3aBeard3"},
            {CustomizationActor.HeadSkin.Head3b, "Head3b"},
            {CustomizationActor.HeadSkin.Head3bBeard1, "Head3bBeard1"},
            {CustomizationActor.HeadSkin.Head3bBeard2, "Head3bBeard2"},
            {CustomizationActor.HeadSkin.Head3bBeard3, "Head3bBeard3"},
            {CustomizationActor.HeadSkin.Head3c, "Head3c"},
            {CustomizationActor.HeadSkin.Head3cBeard1, "Head3cBeard1"},
            {CustomizationActor.HeadSkin.Head3cBeard2, "Head3cBeard2"},
            {CustomizationActor.HeadSkin.Head3cBeard3, "Head3cBeard3"},
            {CustomizationActor.LegsSkin.Legs1, "Legs1"},
            {CustomizationActor.LegsSkin.Legs2, "Legs2"},
            {CustomizationActor.LegsSkin.Legs3, "Legs3"},
            {CustomizationActor.BodySkin.Pullover1, "Pullover1"},
            {CustomizationActor.BodySkin.Pullover2, "Pullover2"},
            {CustomizationActor.BodySkin.Pullover3, "Pullover3"},
            {CustomizationActor.BodySkin.Jacket1, "Jacket1"},
            {CustomizationActor.BodySkin.Jacket2, "Jacket2"},
            {CustomizationActor.BodySkin.Jacket3, "Jacket3"},
            {CustomizationActor.BodySkin.Shirt1, "Shirt1"},
            {CustomizationActor.BodySkin.Shirt2, "Shirt2"},
            {CustomizationActor.BodySkin.Shirt3, "Shirt3"},
            {CustomizationActor.BodySkin.Shirt4, "Shirt4"},
            {CustomizationActor.BodySkin.Shirt5, "Shirt5"},
            {CustomizationActor.BodySkin.Shirt6, "Shirt6"},
            {CustomizationActor.BodySkin.Shirt7, "Shirt7"},
            {CustomizationActor.BodySkin.Shirt8, "Shirt8"},
            {CustomizationActor.BodySkin.Shirt9, "Shirt9"},
            {CustomizationActor.BodySkin.Shirt10, "Shirt10"},
            {CustomizationActor.SpraySkin.Spray1, "Spray1"},
            {CustomizationActor.SpraySkin.Spray2, "Spray2"},
            {CustomizationActor.SpraySkin.Spray3, "Spray3"},
            {CustomizationActor.SpraySkin.Spray4, "Spray4"},
            {CustomizationActor.SpraySkin.Spray5, "Spray5"},
            {CustomizationActor.SpraySkin.Spray6, "Spray6"}
        };

        /// <summary>
        /// Special and None share the Bronze sprite with Bronze.
        /// </summary>
        private readonly Dictionary<BoxType, string> boxIconsDictionary = new Dictionary<BoxType, string>
        {
            {BoxType.Bronze, "Bronze"},
            {BoxType.Special, "Bronze"},
            {BoxType.Silver, "Silver"},
            {BoxType.Gold, "Gold"},
            {BoxType.None, "Bronze"}
        };

        /// <summary>
        /// Has no None entry, so GetBigBoxIcon(BoxType.None) misses, logs a warning and falls back
        /// to the name from the entry First() yields.
        /// </summary>
        private readonly Dictionary<BoxType, string> bigBoxIconsDictionary = new Dictionary<BoxType, string>
        {
            {BoxType.Bronze, "Chest123BigImage_0"},
            {BoxType.Special, "Chest123BigImage_0"},
            {BoxType.Silver, "Chest123BigImage_1"},
            {BoxType.Gold, "Chest123BigImage_2"}
        };

        /// <summary>
        /// Covers ranks 1 to 6 only; rank 0 or 7 takes the fallback path in FindSprite.
        /// </summary>
        private readonly Dictionary<int, string> rankIconsDictionary = new Dictionary<int, string>
        {
            {1, "1"},
            {2, "2"},
            {3, "3"},
            {4, "4"},
            {5, "5"},
            {6, "6"},
        };

        /// <summary>
        /// Keyed by ShopElementIdentificator.Level for ProductType.Currency; levels 1 to 3.
        /// </summary>
        private readonly Dictionary<int, string> shopCurrencyIconsDictionary = new Dictionary<int, string>
        {
            {3, "CurrencySoft3Image"},
            {2, "CurrencySoft2Image"},
            {1, "CurrencySoft1Image"}
        };

        /// <summary>
        /// Level table for ProductType.Inapp, levels 1 to 6.
        /// </summary>
        private readonly Dictionary<int, string> shopInappHardIconsDictionary = new Dictionary<int, string>
        {
            {6, "Hard6IconImage"},
            {5, "Hard5IconImage"},
            {4, "Hard4IconImage"},
            {3, "Hard3IconImage"},

            {2, "Hard2IconImage"},
            {1, "Hard1IconImage"}
        };

        /// <summary>
        /// Every level maps to the same name, so any consumable level, even an unknown one reaching
        /// the fallback, resolves to ConsumableIconImage.
        /// </summary>
        private readonly Dictionary<int, string> shopConsumableIconsDictionary = new Dictionary<int, string>
        {
            {3, "ConsumableIconImage"},
            {2, "ConsumableIconImage"},
            {1, "ConsumableIconImage"}
        };

        /// <summary>
        /// Level table for ProductType.Chest, levels 1 to 3.
        /// </summary>
        private readonly Dictionary<int, string> shopChestIconsDictionary = new Dictionary<int, string>
        {
            {3, "ChestPremium3Image"},
            {2, "ChestPremium2Image"},
            {1, "ChestPremium1Image"}
        };

        /// <summary>
        /// Keyed by OfferDef.Name. With a single entry, any unknown name falls back to StarterPack,
        /// while a null name makes TryGetValue throw.
        /// </summary>
        private readonly Dictionary<string, string> offersIconsDictionary = new Dictionary<string, string>
        {
            {
                "starterPack1", "StarterPack"
            }
        };
        
        /// <summary>
        /// Maps daily gift kinds to names searched in dailyRevardIconSprites.
        /// </summary>
        private readonly Dictionary<GiftType, string> dailyRevardIconsDictionary = new Dictionary<GiftType, string>
        {
            {GiftType.None, "MysteryInactiveDaily"},
            {GiftType.Soft, "BucksDaily"},
            {GiftType.Hard, "GoldDaily"},
            {GiftType.SoftHard, "GoldBucksDaily"},
            {GiftType.MedKit, "MedkitsDaily"},
            {GiftType.MedKitSoft, "BucksMedkitsDaily"},
            {GiftType.MedKitHard, "GoldMedkitsDaily"},
            {GiftType.Wheel, "MysteryActiveDaily"}
        };
        /// <summary>
        /// Used for wheel items whose type is neither Soft nor Hard, and keyed by type rather than
        /// level.
        /// </summary>
        private readonly Dictionary<WheelItem.WheelItemType, string> wheelChestIconsDictionary = new Dictionary<WheelItem.WheelItemType, string>
        {
            {WheelItem.WheelItemType.Fortune1, "Chest1"},
            {WheelItem.WheelItemType.Fortune2, "Chest2"},
            {WheelItem.WheelItemType.Fortune3, "Chest3"}
        };
        /// <summary>
        /// Soft wheel items are looked up by Level, 1 or 2.
        /// </summary>
        private readonly Dictionary<int, string> wheelSoftIconsDictionary = new Dictionary<int, string>
        {
            {2, "Money2"},
            {1, "Money1"}
        };
        /// <summary>
        /// Hard wheel items are looked up by Level, 1 to 3.
        /// </summary>
        private readonly Dictionary<int, string> wheelHardIconsDictionary = new Dictionary<int, string>
        {
            {3, "Gold3"},
            {2, "Gold2"},
            {1, "Gold1"}
        };
        
        /// <summary>
        /// Tutorial ids start at 0, unlike ranks, which start at 1.
        /// </summary>
        private readonly Dictionary<int, string> tutorialIconsDictionary = new Dictionary<int, string>()
        {
            {0, "Tutorial_0"},
            {1, "Tutorial_1"},
            {2, "Tutorial_2"},
            {3, "Tutorial_3"},
            {4, "Tutorial_4"},
            {5, "Tutorial_5"},
        };
        
        /// <summary>
        /// Exact, case-sensitive name of the fallback flag sprite.
        /// </summary>
        private const string DefaultFlagName = "UnitedNations";
        public Sprite GetFlagIcon(string flagName)
        {
            // Null is replaced so the ToLower calls below cannot throw on it.
            flagName = flagName ?? string.Empty;
            // Case-insensitive match, so "Abc" and "abc" find the same sprite; every array slot
            // must hold a sprite because x.name is read.
            var result = flagsIcons.FirstOrDefault(x =>
                    x.name.ToLower().Equals(flagName.ToLower()));
            
            if (result == null)
            {
                WxLogger.Info($"Do not found image for item: {flagName}");
                // The fallback compares case-sensitively, and the method still returns null if no
                // sprite carries the default name.
                result = flagsIcons.FirstOrDefault(x => DefaultFlagName.Equals(x.name));
            }
            
            return result;
        }
        
        public Sprite GetSoftIcon()
        {
            return softIcon;
        }

        /// <summary>
        /// A null offer returns null without logging.
        /// </summary>
        public Sprite GetShopOfferIcon(OfferDef offer)
        {
            Sprite result = null;

            if (offer != null)
            {
                result = FindSprite(offer.Name, offersIconsDictionary, shopOffersIcons);
            }

            return result;
        }

        /// <summary>
        /// Two steps: ProductType chooses the level table, then Level chooses the name. For
        /// example, Currency with Level 2 gives CurrencySoft2Image, searched in shopIcons. A null
        /// identificator, or a product type with no table, returns null without logging.
        /// </summary>
        public Sprite GetShopIcon(ShopElementIdentificator identificator)
        {
            Sprite result = null;

            if (identificator != null)
            {
                var dictionary = GetShopTypeDictionary(identificator.ProductType);

                if (dictionary != null)
                {
                    result = FindSprite(identificator.Level, dictionary, shopIcons);
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves exactly as GetShopIcon does, against the same shopIcons array.
        /// </summary>
        public Sprite GetActionIcon(ShopElementIdentificator identificator)
        {
            Sprite result = null;

            if (identificator != null)
            {
                var dictionary = GetShopTypeDictionary(identificator.ProductType);

                if (dictionary != null)
                {
                    result = FindSprite(identificator.Level, dictionary, shopIcons);
                }
            }

            return result;
        }

        public Sprite GetBoxIcon(BoxType boxType)
        {
            return FindSprite(boxType, boxIconsDictionary, boxIcons);
        }

        public Sprite GetRankIcon(int rankIndex)
        {
            return FindSprite(rankIndex, rankIconsDictionary, rankIcons);
        }

        public Sprite GetBigRankIcon(int rankIndex)
        {
            return FindSprite(rankIndex, rankIconsDictionary, bigRankIcons);
        }

        public Sprite GetBigBoxIcon(BoxType boxType)
        {
            return FindSprite(boxType, bigBoxIconsDictionary, boxBigIcons);
        }

        /// <summary>
        /// Same token table as GetTockenInfoIcon, searched in cardIcons.
        /// </summary>
        public Sprite GetTockenIcon(TokenType tockenType)
        {
            return FindSprite(tockenType, cardIconsDictionary, cardIcons);
        }
        
        public Sprite GetTockenInfoIcon(TokenType tockenType)
        {
            return FindSprite(tockenType, cardIconsDictionary, cardInfoIcons);
        }

        public Sprite GetWeaponTypeIcon(WeaponType type)
        {
            return FindSprite(type, classIconsDictionary, classIcons);
        }
        
        /// <summary>
        /// skinEnum must be non-null; a value from an enum not listed in the table falls back with
        /// a warning.
        /// </summary>
        public Sprite GetSkinTypeIcon(Enum skinEnum)
        {
            return FindSprite(skinEnum, customizationIconsDictionary, customizationIcons);
        }
        
        public Sprite GetDailyRewardsIcon(GiftType type)
        {
            var result = FindSprite(type, dailyRevardIconsDictionary, dailyRevardIconSprites);
            return result;
        }
        
        /// <summary>
        /// item must not be null, since item.Type is read first. For example, Hard with Level 3
        /// gives Gold3, and Fortune2 gives Chest2; any other type falls back with a warning.
        /// </summary>
        public Sprite GetWheelItemIcon(WheelItem item)
        {
            Sprite result;
            if (item.Type == WheelItem.WheelItemType.Soft)
            {
                result = FindSprite(item.Level, wheelSoftIconsDictionary, wheelsItemSprites);
            }
            else if (item.Type == WheelItem.WheelItemType.Hard)
            {
                result = FindSprite(item.Level, wheelHardIconsDictionary, wheelsItemSprites);
            }
            else
            {
                result = FindSprite(item.Type, wheelChestIconsDictionary, wheelsItemSprites);
            }

            return result;
        }
        
        public Sprite GetTutorialIcon(int id)
        {
            var result = FindSprite(id, tutorialIconsDictionary, tutorialItemSprites);
            return result;
        }

        /// <summary>
        /// Core lookup for every getter except GetFlagIcon and GetSoftIcon. A missing key logs a
        /// warning and substitutes the name from the entry First() yields, so a sprite is still
        /// returned if that name exists. An empty dictionary would make First() throw
        /// InvalidOperationException.
        /// </summary>
        private Sprite FindSprite<T>(T item, Dictionary<T, string> dictionary, Sprite[] array)
        {
            string resName;

            if (!dictionary.TryGetValue(item, out resName))
            {
                WxLogger.Warn($"Do not found image for item: {item}");
                resName = dictionary.First().Value;
            }

            // The match is exact and case-sensitive, and every slot in the array must hold a
            // sprite because x.name is read on each element checked.
            var result = array.FirstOrDefault(x => x.name.Equals(resName));
            
            if (result == null)
            {
                // Reached when the name exists in the dictionary but no sprite in the array has
                // it, for example after a sprite is renamed in the editor; the caller receives
                // null.
                WxLogger.Err($"Do not found image for item: '{item}'");
            }
            
            return result;
        }

        /// <summary>
        /// Maps a product type to its level table. Any other ProductType value returns null, which
        /// both shop getters turn into a null icon.
        /// </summary>
        private Dictionary<int, string> GetShopTypeDictionary(ProductType productType)
        {
            Dictionary<int, string> dictionary = null;

            switch (productType)
            {
                case ProductType.Currency:
                    dictionary = shopCurrencyIconsDictionary;
                    break;
                case ProductType.Inapp:
                    dictionary = shopInappHardIconsDictionary;
                    break;
                case ProductType.Consumable:
                    dictionary = shopConsumableIconsDictionary;
                    break;
                case ProductType.Chest:
                    dictionary = shopChestIconsDictionary;
                    break;
            }

            return dictionary;
        }
    }
}
