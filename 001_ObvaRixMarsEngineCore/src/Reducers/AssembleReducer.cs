/*
 * Runs the assembly of an item from a formula as a timed sequence. A Started action arms a timer
 * that later dispatches Finished for the same actor and formula, Progressed only forwards a
 * notification, and Finished builds the item. A per-identity map of timer handles is shared across
 * calls, and each incoming action first disposes any handle held for its identity. On Finished the
 * reducer swaps the frame item for the assembled one, deducts resources, bumps goal counters and
 * publishes the assemble trigger. It may then dispatch an EquipAction so the new item takes the
 * frame's doll slot or the forward slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Notifications;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Database;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class AssembleReducer : Reducer<AssembleAction>
    {
        /// <summary>
        /// Keyed by actor identity, this holds the timer handle from the last Started action; the
        /// next action for that identity disposes or replaces it.
        /// </summary>
        private readonly Dictionary<byte, IDisposable> assembleDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, AssembleAction action)
        {
            var trigger = current.GetTrigger<AssembleTrigger>();
            var actor = current.World.FindActor(action.Identity);
            if (actor == null)
            {
                return;
            }

            // This runs for every state, so the Finished action dispatched by the timer also
            // disposes and removes its own handle, and a new Started replaces an older pending
            // one.
            if (assembleDisposables.ContainsKey(action.Identity))
            {
                assembleDisposables[action.Identity].Dispose();
                assembleDisposables.Remove(action.Identity);
            }

            var formulas = current.Db.FetchActorFormulas(actor.Identity);
            var formula = formulas.FirstOrDefault(i => i.Id == action.FormulaId);
            // When the formula's FrameDefId is "-1" and HasSpace reports no room, a failed take
            // and a failed assemble are both published and the action stops here, whatever its
            // state.
            if (formula != null && !TakeReducer.HasSpace(current.Db, actor, null) && formula.FrameDefId == "-1")
            {
                var take = current.GetTrigger<TakeTrigger>();
                take.Next(new TakeTrigger.TakeTriggerArgs(TakeAction.StatesFailed, action.Identity, null, null, null));
                trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity, AssembleAction.StatesFailed, action.FormulaId));
                return;
            }

            if (AssembleAction.StatesStarted == action.State)
            {
                // An unknown FormulaId arms no timer and publishes nothing.
                if (formula != null)
                {
                    var assembleDisposable = Engine.Timer(TimeSpan.FromSeconds(formula.AssemblesAfter),
                        () => current.Dispatch(new AssembleAction(action.Identity, AssembleAction.StatesFinished, action.FormulaId)));

                    assembleDisposables[action.Identity] = assembleDisposable;

                    trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity, action.State, action.FormulaId));
                }
            }
            else if (AssembleAction.StatesProgressed == action.State)
            {
                trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity, action.State, action.FormulaId));
            }
            else if (AssembleAction.StatesFinished == action.State)
            {
                if (formula != null)
                {
                    // A null inventory is replaced by a new list stored on the actor, so the
                    // assembled item is kept.
                    var inventory = actor.Inventory ?? (actor.Inventory = new List<Item>());
                    // The frame is the first inventory item whose def id equals the formula's
                    // FrameDefId; it may be null, and Db.Assemble receives it either way.
                    var frameItem = inventory.FirstOrDefault(item =>
                    {
                        var frameDef = current.Db.FindItemDef(item);
                        return frameDef != null && frameDef.Id == formula.FrameDefId;
                    });

                    // First throws if no settings item has the formula's output id.
                    var itemDef = current.World.SettingsDef.Items.First(i => i.Id == formula.OutputItemDefId);
                    var assembledItem = Db.Assemble(formula, frameItem, itemDef);
                    if (frameItem != null)
                    {
                        // Removes every inventory entry sharing the frame's Id, not just one.
                        inventory.RemoveAll(i => i.Id == frameItem.Id);
                    }

                    inventory.Add(assembledItem);
                    // Costs are charged only on Finished, not when the timer is armed.
                    actor.Resource1 -= formula.Resource1;
                    actor.Resource2 -= formula.Resource2;
                    current.Tracker.Increment(action.Identity, Goals.CraftItem);
                    if (itemDef.Kind == "weapon")
                    {
                        current.Tracker.Increment(action.Identity, Goals.CraftWeapon);
                    }
                    if (itemDef.Id == "2000")
                    {
                        // Each formula with the same output and a nonzero Count loses one and adds
                        // an UpgradeMachine goal; for example, Counts 3 and 0 become 2 and 0 with
                        // one increment.
                        formulas.ForEach(f =>
                        {
                            if (f.OutputItemDefId == "2000" && f.Count != 0)
                            {
                                f.Count = Math.Max(f.Count - 1, 0);
                                current.Tracker.Increment(action.Identity, Goals.UpgradeMachine);
                            }
                        });
                    }

                    trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity, action.State, action.FormulaId));

                    // A null doll is read as empty and is not stored back.
                    var dollItems = actor.Doll ?? new List<DollItem>();
                    if (frameItem != null)
                    {
                        // If the frame sat in a doll slot, the assembled item is equipped into
                        // that same slot.
                        var dollItem = dollItems.FirstOrDefault(e => e.Item != null && e.Item.Id == frameItem.Id);
                        if (dollItem != null)
                        {
                            var equipAction = new EquipAction(action.Identity, dollItem.DollType, assembledItem.Id, false, false);
                            current.Dispatch(equipAction);
                        }
                    }
                    else if ("consumable" == itemDef.Kind)
                    {
                        // A consumable made without a frame is equipped into the forward slot only
                        // when that slot has no entry.
                        var dollItem = dollItems.FirstOrDefault(i => i.DollType == EquipAction.DOLL_TYPE_FORWARD);
                        if (dollItem == null)
                        {
                            var equipAction = new EquipAction(action.Identity, EquipAction.DOLL_TYPE_FORWARD, assembledItem.Id, false, false);
                            current.Dispatch(equipAction);
                        }
                    }
                }
            }
        }
    }
}
