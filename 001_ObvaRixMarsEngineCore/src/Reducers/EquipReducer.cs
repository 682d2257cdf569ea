/*
 * Changes an actor's doll, a list of items each tagged with a slot type, in response to an equip
 * action, and reports the result through the equip trigger on every call. Manual actions with doll
 * 0 unequip the named inventory item, and other doll values put that item into the slot.
 * Auto-resolve actions choose the item themselves for slots 1, 5, 6 and 7. Afterwards, a
 * successful non-shallow result for slot 1, 5 or 8 makes the matching inventory item the active
 * weapon. When slot 5 has nothing left, it can dispatch a further EquipAction.
 */
namespace ObvaRix.Mars.Engine.Core.Reducers
{
    using JetBrains.Annotations;

    using Actions;
    using Models.World;
    using Models.World.Hive;
    using Triggers;
    using Models.Commons;
    using System.Linq;
    using System.Collections.Generic;

    using Models.Settings;

    public class EquipReducer : Reducer<EquipAction>
    {        
        public override void Reduce(Engine current, EquipAction action)
        {
            var trigger = current.GetTrigger<EquipTrigger>();

            var actor = current.World.FindActor(action.Identity);

            // This starts as a failed result and is replaced only when the doll actually changes.
            var args = new EquipTrigger.EquipTriggerArgs(false, action.Identity, action.Doll, action.ItemId, action.Shallow, action.AutoResolve);

            // Auto-resolve skips the inventory check below because AutoResolve looks the actor up
            // and picks its own item.
            if(action.AutoResolve)
            {
                args = AutoResolve(current, action);
            }

            else if (null != actor && null != actor.Inventory && actor.Inventory.Any(i => i.Id == action.ItemId))
            {
                // A null doll gets a new list on the actor, so the change is kept.
                var doll = actor.Doll ?? (actor.Doll = new List<DollItem>());
                var item = actor.Inventory.First(i => i.Id == action.ItemId);

                // Doll 0 means unequip. The slot holding this item is cleared, and if the item is
                // the active weapon that is cleared too, even when it was in no slot.
                if (0 == action.Doll)
                {
                    var currentDoll = doll.FirstOrDefault(e => null != e.Item && e.Item.Id == action.ItemId);
                    if (null != currentDoll)
                    {
                        // This clears every entry of that slot type, not just the matching item.
                        doll.RemoveAll(i => i.DollType == currentDoll.DollType);
                        args = new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, action.ItemId, action.Shallow, action.AutoResolve);
                    }

                    if (null != actor.ActiveWeapon && actor.ActiveWeapon.Id == action.ItemId)
                    {
                        actor.ActiveWeapon = null;
                    }
                }
                else
                {
                    // DollAdd replaces whatever was already in that slot.
                    DollAdd(doll, action.Doll, item);
                    args = new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, action.ItemId, action.Shallow, action.AutoResolve);
                }
            }
            
            // This runs after either branch, so for auto-resolve it uses the picked item's id;
            // unequip results carry doll 0 and never set a weapon here.
            if (null != actor && null != actor.Inventory && ActiveWeaponEquip(args))
            {
                actor.ActiveWeapon = actor.Inventory.FirstOrDefault(i => i.Id == args.ItemId);
            }

            trigger.Next(args);
        }

        /// <summary>
        /// Picks the item for the requested slot and returns a result with Success false when
        /// nothing was equipped. action.ItemId is only used as a fallback id in the slot 5 case.
        /// </summary>
        private static EquipTrigger.EquipTriggerArgs AutoResolve(Engine current, EquipAction action)
        {
            var actor = current.World.FindActor(action.Identity);
            var result = new EquipTrigger.EquipTriggerArgs(false, action.Identity, action.Doll, action.ItemId, action.Shallow, action.AutoResolve);

            if (null == actor) return result;

            // A missing inventory is treated as empty, so no candidate is found.
            var inventory = actor.Inventory ?? new List<Item>();
            var doll = actor.Doll ?? (actor.Doll = new List<DollItem>());
            
            if (1 == action.Doll)
            {
                var currentWeaponDoll = doll.FirstOrDefault(i => 1 == i.DollType);
                var currentId = null == currentWeaponDoll || null == currentWeaponDoll.Item ? string.Empty : currentWeaponDoll.Item.Id;
                
                // Sorting by Id makes the pick deterministic. With ids a, b, c, where a has an
                // empty clip and b is in a slot, c is chosen if it is a weapon.
                var nextWeaponOpt = inventory.OrderBy(i=>i.Id).FirstOrDefault(i => NextWeapon(current.Db, actor, i, currentId));

                if (null != nextWeaponOpt)
                {
                    DollAdd(doll, action.Doll, nextWeaponOpt);
                    result = new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, nextWeaponOpt.Id, action.Shallow, action.AutoResolve);
                }
                else
                {
                    // With no candidate, slot 1 and the active weapon are cleared. The result
                    // reports doll 0 with the previous weapon id, so no weapon is activated
                    // afterwards.
                    var outcomeId = null != actor.ActiveWeapon ? actor.ActiveWeapon.Id : null;

                    DollAdd(doll, action.Doll, null);
                    actor.ActiveWeapon = null;
                    result = new EquipTrigger.EquipTriggerArgs(true, action.Identity, 0, outcomeId, action.Shallow, action.AutoResolve);
                }
            }
            else if (5 == action.Doll)
            {
                var currentWeaponDoll = doll.FirstOrDefault(i => 5 == i.DollType);
                var currentId = null == currentWeaponDoll || null == currentWeaponDoll.Item ? string.Empty : currentWeaponDoll.Item.Id;

                var filteredThrowables = inventory.OrderBy(i=>i.Id).FirstOrDefault(i => NextThrowable(current.Db, i, currentId));
                // If no other throwable exists, the one already in slot 5 is kept. For example, a
                // single throwable t1 is rejected as current and then re-added.
                var outcome = filteredThrowables ?? (null == currentWeaponDoll || null == currentWeaponDoll.Item ? null : currentWeaponDoll.Item);
                
                if (null != outcome)
                {
                    DollAdd(doll, action.Doll, outcome);
                    result = new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, outcome.Id, action.Shallow, action.AutoResolve);
                }
                else
                {
                    // With no throwable at all, another weapon slot type is requested, where 0
                    // means none. If that slot holds an item, a manual non-shallow equip for it is
                    // dispatched, and this result stays failed.
                    var nextDollTypeOpt = TakeReducer.NextWeapon(actor);

                    if (0 != nextDollTypeOpt)
                    {
                        var nextDollOpt = doll.FirstOrDefault(i => i.DollType == nextDollTypeOpt);
                        var nextIdOpt = null == nextDollOpt || null == nextDollOpt.Item ? null : nextDollOpt.Item.Id;
                        if (null != nextIdOpt)
                        {
                            current.Dispatch(new EquipAction(action.Identity, nextDollTypeOpt, nextIdOpt, false, false));
                        }
                    }
                    else
                    {
                        // Without an active weapon, the action's own item id is reported instead.
                        var outcomeId = null != actor.ActiveWeapon ? actor.ActiveWeapon.Id : action.ItemId;

                        actor.ActiveWeapon = null;
                        result = new EquipTrigger.EquipTriggerArgs(true, action.Identity, 0, outcomeId, action.Shallow, action.AutoResolve);
                    }
                }               
            }
            else if ((6 == action.Doll || 7 == action.Doll))
            {
                // Slots 6 and 7 are only filled when empty, with the first consumable or trap
                // respectively; an occupied slot leaves the result failed.
                var currentItem = doll.FirstOrDefault(i => i.DollType == action.Doll);
                var inInventoryItem = inventory.FirstOrDefault(item =>
                {
                    var def = current.Db.FindItemDef(item);
                    var kind = 6 == action.Doll ? "consumable" : "trap";
                    return null != def && def.Kind == kind;
                });

                if (null == currentItem && null != inInventoryItem)
                {
                    DollAdd(doll, action.Doll, inInventoryItem);
                    result = new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, inInventoryItem.Id, action.Shallow, action.AutoResolve);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps at most one entry per slot type. A null item just empties the slot.
        /// </summary>
        private static void DollAdd(List<DollItem> doll, byte dollType, [CanBeNull] Item item)
        {
            if (doll.Any(i => i.DollType == dollType))
            {
                doll.RemoveAll(i => i.DollType == dollType);
            }

            if (null != item)
            {
                doll.Add(new DollItem { DollType = dollType, Item = item });
            }
        }

        private static bool NextThrowable(Db db, Item item, string currentId)
        {
            var itemDef = db.FindItemDef(item);
            return null != itemDef && "throwable" == itemDef.Kind && item.Id != currentId;
        }

        /// <summary>
        /// Rejects items that sit in any slot, not only slot 1, as well as non-weapons, the current
        /// item and weapons with a zero clip.
        /// </summary>
        private static bool NextWeapon(Db db, Actor actor, Item item, string currentId)
        {
            var doll = actor.Doll ?? new List<DollItem>();

            var itemDef = db.FindItemDef(item);

            var currentDollWeapon = doll.Any(e=> null != e.Item && e.Item.Id == item.Id);
            
            var weapon = !currentDollWeapon && null != itemDef && "weapon" == itemDef.Kind && item.Id != currentId && 0 != item.CurrentClipSize;
            
            return weapon;
        }

        /// <summary>
        /// Slots 1, 5 and 8 activate a weapon, but only for a successful result that is not
        /// shallow.
        /// </summary>
        private static bool ActiveWeaponEquip(EquipTrigger.EquipTriggerArgs args)
        {
            var auto = args.Success && !args.Shallow;
            var outcome = ((1 == args.Doll || 8 == args.Doll) || 5 == args.Doll) && auto;
            return outcome;
        }
    }
}
