/*
 * Handles a throw: the named item moves from the actor's inventory into its throwable buffer, the
 * trigger is told, and slot 5 is refilled through an EquipAction. When the item definition is
 * found, a timer later picks the other living actors within blast radius of the landing point and
 * dispatches an ExplodeAction naming them. A missing actor or item ends the reduce with no change.
 */
using System;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class ThrowReducer : Reducer<ThrowAction>
    {
        public override void Reduce(Engine current, ThrowAction action)
        {
            var trigger = current.GetTrigger<ThrowTrigger>();

            var actor = current.World.FindActor(action.Identity);
            if (actor == null) return;

            // A null list on the actor is replaced by a fresh list, so changes made to that list
            // are not kept on the actor.
            var inventory = actor.Inventory ?? new System.Collections.Generic.List<Models.Commons.Item>();
            var dolls = actor.Doll ?? new System.Collections.Generic.List<Models.World.DollItem>();
            var throwable = actor.ThrowableBuffer ?? new System.Collections.Generic.List<Models.Commons.Item>();

            var inventoryItem = inventory.FirstOrDefault(i => i.Id == action.ItemId);
            if (inventoryItem == null) return;

            // Every inventory entry with this id is removed, not only the first; slot 5 is emptied
            // whatever it held.
            inventory.RemoveAll(i => i.Id == action.ItemId);
            dolls.RemoveAll(i => i.DollType == 5);
            throwable.Add(inventoryItem);

            trigger.Next(new ThrowTrigger.ThrowTriggerArgs(
                    true,
                    action.Identity,
                    action.ItemId,
                    action.Position
                )
            );

            current.Dispatch(new EquipAction(action.Identity, 5, null, true));

            var itemDef = current.Db.FindItemDef(inventoryItem);
            if (itemDef != null)
            {
                // DetonationDelay is in seconds and Delay in milliseconds, e.g. 2.5 and 300 give
                // 2800 ms; the cast drops fractions of a millisecond.
                var ms = (int)(itemDef.DetonationDelay * 1000) + action.Delay;
                var delay = TimeSpan.FromMilliseconds(ms);
                var radius = itemDef.BlastRadius;
                // The radius is fixed now, but targets are chosen only when the timer fires, from
                // actor positions at that moment.
                Engine.Timer(delay, () => Explode(current, action, radius));
            }
        }

        private static void Explode(Engine current, ThrowAction action, float radius)
        {
            // ToList snapshots Actors before filtering; the thrower and dead actors are never
            // targets, and a distance equal to the radius counts as inside.
            var targets = current.World.Actors.ToList()
                .Where(actor => action.Identity != actor.Identity && !actor.Dead() && Models.Packets.Position.Distance(action.Position, actor.Orientation.Position) <= radius)
                .Select(actor => actor.Identity).ToArray();
            
            current.Dispatch(new ExplodeAction(action.Identity, action.ItemId, action.Position, targets));
        }
    }
}
