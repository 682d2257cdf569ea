/*
 * Resolves ids and items to definitions, using SettingsDef's item and formula tables and Hive's
 * placed items and actors; both are fixed at construction. An id lookup tries a weak-reference
 * cache, then the assemble-id form, then a scan of every Hive wave. FetchActorFormulas turns an
 * actor's slot tokens into formulas through FindFormula and may add one consumable formula.
 * Assemble builds the item that an assembly produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World.Hive
{
    /// <summary>
    /// This is used for testing. In fact we need to read the item_def from other places. Now this class simulates this interaction.
    /// </summary>
    public class Db
    {
        public const string MleeId = "__wx_mlee";

        public Models.Hive Hive { get; private set; }

        public SettingsDef SettingsDef { get; private set; }

        /// <summary>
        /// Maps an item id to the last ItemDef found for it. Once a weak target is collected or
        /// missing, the full lookup runs again and refills the entry.
        /// </summary>
        private readonly Dictionary<string, WeakReference> itemDefsCache = new Dictionary<string, WeakReference>();

        public Db(Models.Hive hive, SettingsDef settingsDef)
        {
            Hive = hive;
            SettingsDef = settingsDef;
        }

        [CanBeNull]
        public ItemDef FindItemDef(string itemId)
        {
            WeakReference cachedItemDefWeakRef = itemDefsCache.GetSafe(itemId);
            if (cachedItemDefWeakRef != null && cachedItemDefWeakRef.IsAlive)
            {
                ItemDef cachedItemDef = cachedItemDefWeakRef.Target as ItemDef;
                if (cachedItemDef != null)
                    return cachedItemDef;
            }

            ItemDef[] itemDefs = SettingsDef.Items;
            // Resolves to the definition of the parsed OutputItemDefId, or to null if parsing
            // fails; this branch never writes the cache.
            if (AssembleIds.IsAssembleId(itemId))
            {
                AssembleIds assembleIds = AssembleIds.Parse(itemId);
                return assembleIds == null ? null : itemDefs.FirstOrDefault(itemDef => itemDef.Id == assembleIds.OutputItemDefId);
            }
            // For example, HiveItem "h1" with ItemDefId "x" returns the definition with Id "x",
            // which is cached under "h1". An id found in no wave returns null and is not cached,
            // so it is rescanned on every call.
            HiveItem item = Hive.Items.SelectMany(wave => wave.Value).FirstOrDefault(hiveItem => hiveItem.Id == itemId);

            ItemDef itemDefOpt = itemDefs.FirstOrDefault(itemDef => item != null && itemDef.Id == item.ItemDefId);
            
            if (itemDefOpt != null) 
                itemDefsCache[itemId] = new WeakReference(itemDefOpt);
                
            return itemDefOpt;
        }
        
        [CanBeNull]
        public ItemDef FindItemDef(Item item)
        {
            if (item == null)
                return null;
            // Dynamic items that have a DynamicDef get a fresh ItemDef with an empty Id on each
            // call; dynamic items without one use the id lookup.
            return DynamicItems.IsDynamic(item.Id) && item.DynamicDef != null ?
                item.DynamicDef.AsItemDef() :
                FindItemDef(item.Id);
        }

        /// <summary>
        /// The definition with that definition id; null for a null or unknown id.
        /// </summary>
        [CanBeNull]
        public ItemDef FindProjectileDef(string projectileDefId)
        {
            // A null id returns null rather than matching a definition whose Id is null.
            return SettingsDef.Items.FirstOrDefault(itemDef => projectileDefId != null && itemDef.Id == projectileDefId);
        }

        public ActorDef FindActorDef(byte identity)
        {
			// Returns the same default definition for every identity.
			return SettingsDef.DefaultActorDef;
        }

        public List<Formula> FetchActorFormulas(byte identity)
        {
            // First throws InvalidOperationException when no actor has this identity.
            var actor = Hive.Actors.First(a => a.Identity == identity);

            var localFormulaIds = actor.LocalSettings.RootFormulaIds;

            // Tokens keep slot order. A token with no matching item, or whose item has no formula,
            // is dropped, so the list can be shorter than the slots.
            List<Formula> formulas = localFormulaIds
                .Select(FindFormula)
                .Where(f => f != null)
                .ToList();

            var consumables = actor.Consumables;
            if (!consumables.IsNullOrEmpty())
            {
                // Only the first consumable with a positive Count and a FrameDefId is added, and
                // it outputs its own RootItemDefId.
                var consumable =
                    consumables
                        .FirstOrDefault(e => e != null && e.Count > 0 && !string.IsNullOrEmpty(e.FrameDefId));
                if (consumable != null)
                {
                    formulas.Add(new Formula
                    {
                        Id = consumable.Id,
                        FrameDefId = consumable.FrameDefId,
                        RootItemDefId = consumable.RootItemDefId,
                        Resource1 = consumable.Resource1,
                        Resource2 = consumable.Resource2,
                        AssemblesAfter = consumable.AssemblesAfter,
                        ClipSize = consumable.ClipSize,
                        Count = consumable.Count,
                        OutputItemDefId = consumable.RootItemDefId
                    });
                }
            }

            return formulas;
        }

        // NOTE the stack calculatino is actually server side. Server knows the actual stack size for each item in the inventories
        // It calcs the stack sizes every turn and sends these sizes to client within his inventory packet
        public int CurrentItemStackSize(ItemDef itemDef, IEnumerable<Item> inventory)
        {
            if (inventory == null)
                return 0;
            // Null items resolve to null and are skipped; each item costs one FindItemDef lookup.
            var stackItems = inventory.Where(item =>
            {
                var itemDefInner = FindItemDef(item);
                return itemDefInner != null && itemDefInner.Id == itemDef.Id;
            }).ToList();
            return stackItems.CountSafe();
        }

        private Formula FindFormula(string itemDefId)
        {
            // The formula comes from the item's RootId, but the requested id is recorded as the
            // output. For example, token "a2" with RootId "a" gives the FormulaDef whose
            // RootItemDefId is "a", with output "a2".
            ItemDef itemDefOpt = SettingsDef.Items.FirstOrDefault(itemDef => itemDef.Id == itemDefId);
            if(itemDefOpt != null)
            {
                FormulaDef f = SettingsDef.Formulas.FirstOrDefault(f1 => f1.RootItemDefId == itemDefOpt.RootId);
                return f == null
                    ? null
                    : new Formula
                    {
                        Id = f.Id,
                        FrameDefId = f.FrameDefId,
                        RootItemDefId = f.RootItemDefId,
                        Resource1 = f.Resource1,
                        Resource2 = f.Resource2,
                        AssemblesAfter = f.AssemblesAfter,
                        ClipSize = f.ClipSize,
                        OutputItemDefId = itemDefId
                    };
            }

            return null;
        }

        public static Item Assemble(RootFormula rootFormula, Item frameItem, ItemDef outItemDef)
        {
            // A frame clip of 5 plus a formula ClipSize of 10 gives 15, and no frame gives 0; all
            // other Item fields keep their defaults.
            int assemblingClipSize = frameItem == null ? 0 : frameItem.CurrentClipSize + rootFormula.ClipSize;

            return new Item
            {
                Id = new AssembleIds(outItemDef.Id).ToString(),
                CurrentClipSize = assemblingClipSize
            };
        }
    }
}
