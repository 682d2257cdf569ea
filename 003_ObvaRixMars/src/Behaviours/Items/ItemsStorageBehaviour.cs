/*
 * Scene-wide registry that maps item definition ids, dynamic items, item types and rarities to
 * prefabs and sprites assigned in the inspector. Awake keeps a single Instance, and Initialize
 * must hand it a SettingsDef before any lookup; until then every lookup logs a warning and returns
 * null. Id lookups first match the id against each prefab's ItemIdentityBehaviour list, then fall
 * back to the definition's RootId from the settings. Sprites are picked by position: icons share
 * indexes with itemsPrefabs, and the two rarity background arrays share indexes with the two
 * static rarity lists.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Items
{
    public class ItemsStorageBehaviour : MonoBehaviour
    {
        //if item id is not defined in item identity behavior both keys should map the same value
        private static readonly Dictionary<string, string> DynamicPrefabs =
            new Dictionary<string, string>
            {
                {"armor", "ArmorObject"},
                {"health", "HealthObject"},
                {"resource1", "Bolt{0}Object"},
                {"resource2", "Helix{0}Object"}
            };

        /// <summary>
        /// Keys are the byte type passed to TypeIcon; values are substrings matched against
        /// typeIcon sprite names, and types 1 and 8 share one icon. Any other nonzero type throws
        /// KeyNotFoundException in TypeIcon.
        /// </summary>
        private static readonly Dictionary<byte, string> TypeSprites =
            new Dictionary<byte, string>
            {
                {1, "ItemIcon"},
                {8, "ItemIcon"},
                {5, "ThrowableIcon"},
                {6, "ConsumeIcon"},
                {7, "TrapIcon"}
            };

        /// <summary>
        /// Position in this list selects the entry of itemsInventoryBackgrounds; Frame is absent
        /// here, so it falls back to entry 0.
        /// </summary>
        private static readonly List<RarityToken> InventoryBackgroundsIndexes =
            new List<RarityToken>
            {
                RarityToken.Medkit,
                RarityToken.Common,
                RarityToken.Uncommon,
                RarityToken.Rare
            };

        /// <summary>
        /// Position here selects the entry of itemsRarityBackgrounds, e.g. Frame maps to index 1
        /// and Rare to index 4.
        /// </summary>
        private static readonly List<RarityToken> RarityIndexes =
            new List<RarityToken>
            {
                RarityToken.Medkit,
                RarityToken.Frame,
                RarityToken.Common,
                RarityToken.Uncommon,
                RarityToken.Rare
            };

        /// <summary>
        /// Searched through each prefab's ItemIdentityBehaviour ids; slot i pairs with
        /// itemsIcons[i].
        /// </summary>
        [SerializeField]
        private GameObject[] itemsPrefabs;

        /// <summary>
        /// Matched by GameObject name against the names built from DynamicPrefabs.
        /// </summary>
        [SerializeField]
        private GameObject[] dynamicItemsPrefabs;

        [Header("Must be in exact positions as prefabs.")]
        [SerializeField]
        private Sprite[] itemsIcons;

        [SerializeField]
        private Sprite[] itemsInventoryBackgrounds;

        [SerializeField]
        private Sprite[] itemsRarityBackgrounds;

        [SerializeField]
        private Sprite[] typeIcon;

        /// <summary>
        /// Returned when no prefab matches, so an initialized registry hands back this object
        /// instead of null.
        /// </summary>
        [SerializeField]
        private GameObject undefinedPrefab;

        private SettingsDef currentSettingsDef;

        public static ItemsStorageBehaviour Instance { get; private set; }

        /// <summary>
        /// A second instance destroys only this component, leaving its GameObject and the first
        /// Instance in place.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            if (null != Instance && this != Instance)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Until this runs with a non-null settings object, Initialized stays false and every
        /// lookup bails out.
        /// </summary>
        public void Initialize(SettingsDef settingsDef)
        {
            currentSettingsDef = settingsDef;
        }

        public GameObject PrefabByDefId(string itemDefId)
        {
            if (!Initialized)
            {
                WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
                return null;
            }

            // Null prefab slots are skipped here; IconByDefId skips them too without shifting indexes.
            var items = itemsPrefabs.Where(p => null != p);
            //direct search
            var foundItem = items.FirstOrDefault(
                p =>
                {
                    var identity = p.GetComponent<ItemIdentityBehaviour>();
                    return null != identity && identity.DefinedIds.Contains(itemDefId);
                });

            // Fallback: First throws InvalidOperationException if the settings hold no item with
            // this id; otherwise the prefab listing the definition's RootId is taken.
            if (null == foundItem)
            {
                //from definition
                var itemDef = currentSettingsDef.Items.First(i => i.Id == itemDefId);
                // items is a deferred query, so this second search walks itemsPrefabs again from
                // the start.
                foundItem = items.FirstOrDefault(
                    p =>
                    {
                        var identity = p.GetComponent<ItemIdentityBehaviour>();
                        return null != identity && identity.DefinedIds.Contains(itemDef.RootId);
                    });
            }

            // Unity's bool conversion treats a destroyed prefab like null, sending both cases to
            // undefinedPrefab.
            return foundItem ? foundItem : undefinedPrefab;
        }

        public GameObject DynamicPrefabOf(Item dynamicItem)
        {
            if (!Initialized)
            {
                WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
                return null;
            }

            // Items without a DynamicDef go straight to undefinedPrefab.
            var dynamicDef = dynamicItem.DynamicDef;
            if (null != dynamicDef)
            {
                // Subkind must be one of the four keys, otherwise the indexer throws
                // KeyNotFoundException.
                var prefabNameKey = DynamicPrefabs[dynamicDef.Subkind];
                // The int overload of Random.Range excludes its upper bound, so this yields 1,
                // e.g. "Bolt{0}Object" becomes "Bolt1Object"; keys without {0} pass through
                // unchanged.
                var prefabName = string.Format(prefabNameKey, Random.Range(1, 2));
                var prefab = dynamicItemsPrefabs.FirstOrDefault(p => p.name == prefabName);
                if (null != prefab)
                {
                    return prefab;
                }
            }

            return undefinedPrefab;
        }

        public Sprite IconByDefId(string itemDefId)
        {
            // Null or empty ids return null before the initialization check, so no warning is
            // logged for them.
            if (string.IsNullOrEmpty(itemDefId))
            {
                return null;
            }

            if (!Initialized)
            {
                WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
                return null;
            }

            //direct search
            var foundIndex = System.Array.FindIndex(itemsPrefabs, p =>
            {
                var identity = null != p ? p.GetComponent<ItemIdentityBehaviour>() : null;
                return null != identity && identity.DefinedIds.Contains(itemDefId);
            });

            if (foundIndex == -1)
            {
                //from definition
                var itemDef = currentSettingsDef.Items.First(i => i.Id == itemDefId);
                foundIndex = System.Array.FindIndex(itemsPrefabs, p =>
                {
                    var identity = null != p ? p.GetComponent<ItemIdentityBehaviour>() : null;
                    return null != identity && identity.DefinedIds.Contains(itemDef.RootId);
                });
            }

            // The index is used unchanged in itemsIcons, so itemsIcons must be at least as long as
            // itemsPrefabs for any matched slot; no match gives null.
            return -1 != foundIndex ? itemsIcons[foundIndex] : null;
        }

        public Sprite TypeIcon(byte type)
        {
            // Type 0 yields null without logging or touching TypeSprites.
            if (type == 0)
            {
                return null;
            }

            if (!Initialized)
            {
                WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
                return null;
            }

            var name = TypeSprites[type];
            // Takes the first sprite whose name contains the mapped string; First throws if none
            // does.
            var foundIcon = typeIcon.First(x => x.name.Contains(name));

            return foundIcon;
        }

        public Sprite LayoutByDefRarity(RarityToken rarity)
        {
            if (!Initialized)
            {
                WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
                return null;
            }

            // E.g. Uncommon sits at index 2 and picks itemsInventoryBackgrounds[2]; any rarity not
            // listed gets entry 0.
            var foundIndex = InventoryBackgroundsIndexes.IndexOf(rarity);

            return -1 != foundIndex ? itemsInventoryBackgrounds[foundIndex] : itemsInventoryBackgrounds[0];
        }

        public Sprite IconByDefRarity(RarityToken rarity)
        {
            if (!Initialized)
            {
                WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
                return null;
            }

            var foundIndex = RarityIndexes.IndexOf(rarity);

            return -1 != foundIndex ? itemsRarityBackgrounds[foundIndex] : itemsRarityBackgrounds[0];
        }

        public bool Initialized
        {
            // Depends only on the settings reference, so Initialize(null) puts the component back
            // in the uninitialized state.
            get { return null != currentSettingsDef; }
        }
    }
}
