/*
 * Runs a trap's setup in three states per actor. State 1 starts a timer that, after the item's
 * setup delay, dispatches the same trap with state 3, then reports state 1; state 2 only reports.
 * State 3 takes the item out of the inventory, empties slot 7, dispatches an EquipAction and adds
 * a TrapHook to the world. Each trap action for an actor first cancels that actor's pending setup
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class TrapReducer : Reducer<TrapAction>
    {
        /// <summary>
        /// Holds at most one pending setup timer per actor identity, replaced or removed when that
        /// actor's next trap action arrives.
        /// </summary>
        private readonly Dictionary<byte, IDisposable> trapDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, TrapAction action)
        {
            var trigger = current.GetTrigger<TrapTrigger>();
            var actor = current.World.FindActor(action.Identity);
            if (actor == null) return;

            // Any trap action, including the state 3 sent by the timer, disposes the pending timer
            // first, so a repeated start or a progress report cancels the pending placement.
            if (trapDisposables.ContainsKey(action.Identity))
            {
                trapDisposables[action.Identity].Dispose();
                trapDisposables.Remove(action.Identity);
            }

            // States other than 1, 2 and 3 only cancel the pending timer and report nothing.
            if (1 == action.State)
            {
                var itemDef = current.Db.FindItemDef(action.ItemId);
                // An unknown item returns here after the earlier timer was already cancelled, so
                // nothing is reported.
                if (itemDef == null) return;

                // SetupDelay is read as seconds, e.g. 1.5 waits 1500 ms before state 3 is
                // dispatched.
                var delay = TimeSpan.FromSeconds(itemDef.SetupDelay);
                var disposable = Engine.Timer(delay, () =>
                {
                    current.Dispatch(new TrapAction(action.Identity, 3, action.ItemId, action.Position));
                });

                trapDisposables[action.Identity] = disposable;

                trigger.Next(new TrapTrigger.TrapTriggerArgs(
                    action.Identity,
                    action.State,
                    action.ItemId,
                    action.Position
                ));
            }
            else if (2 == action.State)
            {
                trigger.Next(new TrapTrigger.TrapTriggerArgs(
                    action.Identity, 
                    action.State, 
                    action.ItemId, 
                    action.Position
                ));
            }
            else if (3 == action.State)
            {
                // A null list on the actor is replaced by a fresh list, so removals from it are
                // not kept on the actor.
                var inventory = actor.Inventory ?? new List<Item>();
                var dolls = actor.Doll ?? new List<DollItem>();
                
                var inventoryItem = inventory.FirstOrDefault(i => i.Id == action.ItemId);
                if (inventoryItem != null)
                {
                    inventory.RemoveAll(i => i.Id == action.ItemId);
                    // Slot 7 is emptied whatever it held, then the dispatched EquipAction with a
                    // null item and AutoResolve true refills it.
                    dolls.RemoveAll(i => i.DollType == 7);

                    current.Dispatch(new EquipAction(action.Identity, 7, null, true));

                    if (current.World.Traps == null) current.World.Traps = new List<TrapHook>();
                    // Each placed trap gets an eight-character random id, the item id, the owner
                    // identity and the position.
                    current.World.Traps.Add(new TrapHook(Randoms.RandomStringSimple(8), action.ItemId, action.Identity, action.Position));
                }

                // State 3 is reported even when the item was not in the inventory and no trap was
                // placed.
                trigger.Next(new TrapTrigger.TrapTriggerArgs(
                    action.Identity, 
                    action.State, 
                    action.ItemId, 
                    action.Position
                ));
            }
        }
    }
}
