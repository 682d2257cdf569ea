/*
 * Drives consuming an inventory item to restore health through Started, Progressed and Consumed
 * states, where Started arms a timer that later dispatches Consumed for the same actor and item.
 * Timer handles are kept per identity and disposed at the start of every action for that identity.
 * The actor's maximum health comes from its def, or from its hive entry when one exists. An actor
 * already at that value gets a failed notification for any state. On Consumed the item's first
 * effect is added to health and clamped, the item and the forward doll slot are cleared, and an
 * EquipAction may refill the slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Notifications;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Database;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class ConsumeReducer : Reducer<ConsumeAction>
    {
        private readonly Dictionary<byte, IDisposable> consumeDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, ConsumeAction action)
        {
            var trigger = current.GetTrigger<ConsumeTrigger>();
            var actor = current.World.FindActor(action.Identity);    
            if (actor == null)
            {
                return;
            }

            if (consumeDisposables.ContainsKey(action.Identity))
            {
                consumeDisposables[action.Identity].Dispose();
                consumeDisposables.Remove(action.Identity);
            }

            var current_ = current.Db.FindActorDef(actor.Identity);
            var health = current_.Health;
            var hiveActor = current.Db.Hive.Actors.FirstOrDefault(hActor => hActor.Identity == actor.Identity);
            if (hiveActor != null)
            {
                health = hiveActor.Health;
            }

            // This is an equality check made before the state is examined, so a Consumed action
            // arriving after health was already topped up fails and the item stays.
            if (health == actor.Health)
            {
                var consumeTriggerArgs = new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, ConsumeAction.StatesFailed, action.ItemId);
                trigger.Next(consumeTriggerArgs);
                return;
            }

            if (ConsumeAction.StatesStarted == action.State)
            {
                // A bare Item carrying only the id is enough for FindItemDef here; an unknown def
                // leaves the action with no timer and no notification.
                var item = new Item { Id = action.ItemId };
                var itemDef = current.Db.FindItemDef(item);
                if (itemDef == null)
                {
                    return;
                }

                var consumeDisposable = Engine.Timer(TimeSpan.FromSeconds(itemDef.ConsumeTime), () => current.Dispatch(new ConsumeAction(action.Identity, ConsumeAction.StatesConsumed, action.ItemId)));

                consumeDisposables[action.Identity] = consumeDisposable;
                trigger.Next(new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, action.State, action.ItemId));
            }
            else if (ConsumeAction.StatesProgressed == action.State)
            {
                trigger.Next(new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, action.State, action.ItemId));
            }
            else if (ConsumeAction.StatesConsumed == action.State)
            {
                var inventory = actor.Inventory ?? new List<Item>();
                var item = inventory.FirstOrDefault(i => i.Id == action.ItemId);
                // A missing item returns without a notification.
                if (item == null)
                {
                    return;
                }

                var itemDef = current.Db.FindItemDef(item);
                var effect = current.World.SettingsDef.FindEffect(itemDef.Effects.First());
                // Only the first effect counts, truncated to int; for example, max 100, health 90
                // and effect 25.0 give 115, clamped to 100.
                var amount = (int)effect.Value;
                actor.Health += amount;
                if (actor.Health > health)
                {
                    actor.Health = health;
                }

                var dollItems = actor.Doll ?? new List<DollItem>();
                // Stack size is computed from the inventory before the removals below.
                var stackSize = current.Db.CurrentItemStackSize(itemDef, actor.Inventory);
                if (stackSize <= 1)
                {
                    dollItems.RemoveAll(i => i.DollType == EquipAction.DOLL_TYPE_FORWARD);
                    // A null doll becomes a throwaway list, so nothing is cleared on the actor in
                    // that case.
                    inventory.RemoveAll(i => i.Id == item.Id);
                }
                else
                {
                    dollItems.RemoveAll(i => i.DollType == EquipAction.DOLL_TYPE_FORWARD);
                    inventory.RemoveAll(i => i.Id == item.Id);

                    // With more than one in the stack, an EquipAction for the forward slot is
                    // dispatched with no item id and the first flag set, after the slot was
                    // cleared.
                    var equipAction = new EquipAction(action.Identity, EquipAction.DOLL_TYPE_FORWARD, null, true, false);
                    current.Dispatch(equipAction);
                }

                trigger.Next(new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, ConsumeAction.StatesConsumed, action.ItemId));
            }
        }
    }
}
