/*
 * Handles a take action: it finds the item on the ground or in a drop box and applies it to the
 * actor through Add. Add routes the item by its definition's Kind, either straight into an actor
 * stat (armor, ammo, resources, health) or into the inventory. On success Reduce removes the item
 * from where it was found, fires the take trigger with code 0 and may dispatch an EquipAction to
 * fill a free doll slot. On failure only the trigger fires, carrying one of the result codes
 * below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class TakeReducer : Reducer<TakeAction>
    {
        /// <summary>
        /// Result codes returned by Add and passed as the first argument of TakeTriggerArgs; only
        /// ResultApply leads to the item being removed and auto-equipped.
        /// </summary>
        public const byte ResultApply = 0;
        public const byte ResultError = 1;
        public const byte ResultOverburden = 2;
        public const byte ResultNoWeapon = 3;
        public const byte ResultMaxArmor = 4;
        public const byte ResultMaxHealth = 5;

        public static byte NextWeapon(Actor actor)
        {
            // Scans the doll weapon slots in the order DollWeaponList yields them and picks the
            // first that holds a weapon with a non-zero clip.
            var item = actor.DollWeaponList().FirstOrDefault(e => e.Value != null && e.Value.CurrentClipSize != 0);
            // A failed FirstOrDefault yields the default pair, so 0 is the "none found" answer;
            // callers must treat slot key 0 as no slot.
            return item.Equals(default(KeyValuePair<byte, Item>)) ? (byte) 0 : item.Key;
        }

        public static byte NextEmptyWeapon(Actor actor)
        {
            // Same scan as NextWeapon, but picks the first slot whose item is null, i.e. an empty
            // weapon slot.
            var item = actor.DollWeaponList().FirstOrDefault(e => e.Value == null);
            return item.Equals(default(KeyValuePair<byte, Item>)) ? (byte) 0 : item.Key;
        }

        public static bool HasSpace(Db db, Actor actor, [CanBeNull] Item ensureItem = null)
        {
            // Checks room for one more entry: with 9 used and a capacity of 10, 10 <= 10 passes,
            // while 10 used gives 11 and fails unless the item is stackable.
            var needSize = actor.CalculateInventorySize(db) + 1;
            return needSize <= db.FindActorDef(actor.Identity).InventorySize ||
                   ensureItem != null && ensureItem.Stackable(db);
        }

        public static bool HasItem(Actor actor, Item item)
        {
            // Matches by item Id only; a null inventory counts as not holding the item.
            return actor.Inventory?.Any(i => i.Id == item.Id) == true;
        }

        public static bool HasWeapon(Db db, Actor actor)
        {
            var inventory = actor.Inventory ?? new List<Item>();
            var doll = actor.Doll ?? new List<DollItem>();

            // Items without a definition are dropped by NotNull, so they never count as weapons.
            var inventoryItemDefs = inventory.Select(db.FindItemDef).NotNull().ToList();
            var dollItemDefs = doll.Where(i => i.Item != null).Select(i => db.FindItemDef(i.Item)).NotNull()
                .ToList();

            return inventoryItemDefs.Any(i => i.Kind == "weapon") ||
                   dollItemDefs.Any(i => i.Kind == "weapon");
        }

        public override void Reduce(Engine current, TakeAction action)
        {
            // Items found in the world list win; the drop box is searched only when none matches
            // and a box id was given.
            var trigger = current.GetTrigger<TakeTrigger>();
            var items = current.World.Items ?? new List<WorldItem>();
            var worldItem = items.FirstOrDefault(i => i.Id == action.ItemId);
            if (worldItem == null && !string.IsNullOrEmpty(action.DropBoxId))
            {
                var box = current.World.FindBox(action.DropBoxId);
                if (box != null)
                {
                    worldItem =
                        box.Items.Where(i => i != null).Select(i => i.AsWorldItem()).FirstOrDefault(i => i.Id == action.ItemId);
                }
            }

            if (worldItem != null)
            {
                var actor = current.World.FindActor(action.Identity);
                var itemDef = current.Db.FindItemDef(worldItem.AsItem());
                var dynamicDef = DynamicItems.IsDynamic(action.ItemId) ? worldItem.DynamicDef : null;

                // A missing actor ends the action silently, with no trigger fired.
                if (actor == null) return;

                // Add mutates the actor, and on ResultApply Reduce removes the item from its
                // source. A duplicate Id that is already in the inventory also returns
                // ResultApply, so that copy is removed without being added again.
                var result = Add(current.Db, actor, worldItem.AsItem(), current.Tracker);
                if (result == ResultApply)
                {
                    // The source is picked again by DropBoxId, so the item is removed from the
                    // same place it was found.
                    if (string.IsNullOrEmpty(action.DropBoxId))
                        items.RemoveAll(item => item.Id == worldItem.Id);
                    else
                    {
                        var box = current.World.FindBox(action.DropBoxId);
                        box?.Items.RemoveAll(i => i != null && i.Id == action.ItemId);
                    }

                    // When Doll is null an empty list stands in, so every slot check below finds
                    // the slot free.
                    var doll = actor.Doll ?? new List<DollItem>();
                    // This return comes after the item was already removed, so an undefined item
                    // is taken with no tracker count, no trigger and no equip.
                    if (itemDef == null) return;

                    current.Tracker.Increment(action.Identity, 2, 1);
                    trigger.Next(new TakeTrigger.TakeTriggerArgs(0, action.Identity, action.ItemId, action.DropBoxId,
                        dynamicDef));
                    if (itemDef.Kind == "weapon")
                    {
                        // Only slot type 1 is checked here; the result is passed negated as the
                        // last EquipAction argument.
                        var emptyMainWeapon =
                            doll.FirstOrDefault(i => i.DollType == 1) == null;
                        var nextWeapon = NextEmptyWeapon(actor);
                        // No equip is dispatched when every weapon slot is occupied.
                        if (nextWeapon != 0)
                        {
                            current.Dispatch(new EquipAction(action.Identity, nextWeapon, worldItem.Id, false,
                                !emptyMainWeapon));
                        }
                    }
                    else if (itemDef.Kind == "consumable")
                        current.Dispatch(new EquipAction(action.Identity, 6, worldItem.Id, false, false));
                    else if (itemDef.Kind == "throwable" &&
                             doll.FirstOrDefault(i => i.DollType == 5) == null)
                    {
                        // Throwables are equipped only when slot 5 is empty, but this flag is
                        // taken from slot 1.
                        var emptyThrowable = doll.FirstOrDefault(i => i.DollType == 1) == null;
                        var equipAction = new EquipAction(action.Identity, 5,
                            worldItem.Id, false, !emptyThrowable);
                        current.Dispatch(equipAction);
                    }
                    else if (itemDef.Kind == "trap" &&
                             doll.FirstOrDefault(i => i.DollType == 7) == null)
                    {
                        var trapEquipAction = new EquipAction(action.Identity, 7,
                            worldItem.Id, false, true);
                        // Traps are equipped to slot 7 only when that slot is empty.
                        current.Dispatch(trapEquipAction);
                    }
                }
                else
                    trigger.Next(new TakeTrigger.TakeTriggerArgs(result, action.Identity, action.ItemId,
                        action.DropBoxId,
                        dynamicDef));
            }
            else
            {
                // An item that cannot be found is reported with identity 0 and empty ids rather
                // than the action's values.
                trigger.Next(new TakeTrigger.TakeTriggerArgs(ResultError, 0, string.Empty, string.Empty, null));
            }
        }

        private static byte Add(Db db, Actor actor, Item item, Tracker tracker)
        {
            // The Kind checks run in order; a consumable is used at once only when its Subkind is
            // "health", and any other consumable falls through to the inventory path.
            var itemDef = db.FindItemDef(item);
            if (itemDef == null) return ResultError;

            if ("equipable" == itemDef.Kind) return TakeArmor(actor, itemDef);
            if ("ammo" == itemDef.Kind) return TakeAmmo(db, actor);
            if ("resources" == itemDef.Kind) return TakeResources(actor, itemDef, tracker);
            if ("consumable" == itemDef.Kind && "health" == itemDef.Subkind)
                return TakeHealth(db, actor, itemDef);
            if (HasSpace(db, actor, item))
            {
                if (HasItem(actor, item)) return ResultApply;
                // If Inventory is null a new list is attached to the actor before the item is
                // added.
                var inventory = actor.Inventory ?? (actor.Inventory = new List<Item>());
                inventory.Add(item);
                return ResultApply;
            }

            return ResultOverburden;
        }

        private static byte TakeArmor(Actor actor, ItemDef itemDef)
        {
            // E.g. Armor 80, MaxArmor 100, item 30: 110 exceeds the cap, so the second branch
            // clamps Armor to 100. If Armor was already 100 the result is ResultMaxArmor.
            var newArmor = actor.Armor + itemDef.Armor;
            if (newArmor <= actor.MaxArmor)
            {
                actor.Armor = newArmor;
                return ResultApply;
            }

            if (actor.Armor != actor.MaxArmor && newArmor > actor.MaxArmor)
            {
                actor.Armor = actor.MaxArmor;
                return ResultApply;
            }

            return actor.Armor == actor.MaxArmor ? ResultMaxArmor : ResultError;
        }

        private static byte TakeAmmo(Db db, Actor actor)
        {
            // Ammo is refused outright when the actor holds no weapon item anywhere.
            if (!HasWeapon(db, actor)) return ResultNoWeapon;

            var weaponsForRestock = new List<Tuple<Item, ItemDef>>();

            // The active weapon is queued first so it is refilled even if it is also found in the
            // doll or inventory; a missing definition makes the lifted comparison false.
            if (actor.ActiveWeapon != null)
            {
                var itemDef = db.FindItemDef(actor.ActiveWeapon);
                if (itemDef?.MaxClip > actor.ActiveWeapon.CurrentClipSize)
                {
                    weaponsForRestock.Add(new Tuple<Item, ItemDef>(actor.ActiveWeapon, itemDef));
                }
            }

            var items = actor.DollWeaponList();
            if (items != null)
            {
                foreach (var dollItem in items)
                {
                    if (dollItem.Value == null) continue;
                    var itemDef = db.FindItemDef(dollItem.Value);
                    if (itemDef == null) continue;

                    // Weapons are de-duplicated by definition Id, so of two weapons of the same
                    // type only the first one queued is refilled.
                    if (weaponsForRestock.Any(t => t.Item2.Id == itemDef.Id)) continue;
                    if (dollItem.Value.CurrentClipSize < itemDef.MaxClip)
                    {
                        weaponsForRestock.Add(new Tuple<Item, ItemDef>(dollItem.Value, itemDef));
                    }
                }
            }

            var inventoryItems = actor.Inventory ?? new List<Item>();
            foreach (var item in inventoryItems)
            {
                var itemDef = db.FindItemDef(item);
                if (itemDef == null || itemDef.Kind != "weapon") continue;
                if (weaponsForRestock.Any(t => t.Item2.Id == itemDef.Id)) continue;
                if (item.CurrentClipSize < itemDef.MaxClip)
                {
                    weaponsForRestock.Add(new Tuple<Item, ItemDef>(item, itemDef));
                }
            }

            if (!weaponsForRestock.IsNullOrEmpty())
            {
                foreach (var tuple in weaponsForRestock)
                {
                    var item = tuple.Item1;
                    var itemDef = tuple.Item2;
                    var current = item.CurrentClipSize;
                    // E.g. clip 5, BoxAmmoAppend 10, MaxClip 12: min(15, 12) gives 12.
                    item.CurrentClipSize = Math.Min(current + itemDef.BoxAmmoAppend, itemDef.MaxClip);
                }

                return ResultApply;
            }

            // With every weapon already full, the ammo is not taken and ResultOverburden is
            // reported.
            return ResultOverburden;
        }

        private static byte TakeResources(Actor actor, ItemDef itemDef, Tracker tracker)
        {
            // Both resources are added unconditionally with no upper bound, so this path always
            // succeeds.
            actor.Resource1 += itemDef.Resource1;
            actor.Resource2 += itemDef.Resource2;
            
            tracker.Increment(actor.Identity, 6, itemDef.Resource1);
            tracker.Increment(actor.Identity, 7, itemDef.Resource2);
            
            return ResultApply;
        }

        private static byte TakeHealth(Db db, Actor actor, ItemDef itemDef)
        {
            var actorDef = db.FindActorDef(actor.Identity);
            var hActor = db.Hive.Actors.FirstOrDefault(h => h.Identity == actor.Identity);
            // The health cap comes from the matching Hive actor entry, else from the actor
            // definition.
            var health = hActor?.Health ?? actorDef.Health;
            // E.g. cap 100, health 90, item 25: min(100, 115) gives 100; the item is used up even
            // at full health.
            actor.Health = Math.Min(health, actor.Health + itemDef.Health);
            return ResultApply;
        }
    }
}
