/*
 * Moves the items named by a drop action out of the actor's inventory into a drop box in the
 * world. It reuses the first box within distance 4 of the actor or creates one beside it. When
 * exactly one item id is dropped and it sat in a doll slot, that slot is cleared and an
 * EquipAction is dispatched for it. Resources are added to the box only when DropResources is set,
 * and a DropTrigger is published with the dropped ids and the box id.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Notifications;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class DropReducer : Reducer<DropAction>
    {
        public override void Reduce(Engine current, DropAction action)
        {
            var trigger = current.GetTrigger<DropTrigger>();
            var actor = current.World.FindActor(action.Identity);
            if (actor == null)
            {
                return;
            }

            // A null inventory is read as empty and is not stored back, so nothing is removed from
            // the actor in that case.
            var inventory = actor.Inventory ?? new List<Item>();
            // This holds the Item objects, looked up before removal; ids not in the inventory are
            // skipped, so the box receives only items the actor had.
            var itemIds = action.ItemIds.Select(itemId => inventory.FirstOrDefault(i => i.Id == itemId)).Where(i => null != i).ToList();

            inventory.RemoveAll(i => action.ItemIds.Contains(i.Id));

            // Re-equip asset if exists
            if (1 == action.ItemIds.CountSafe())
            {
                EquipNext(current, actor, action.ItemIds.First());
            }

            var boxes = current.World.Boxes ?? (current.World.Boxes = new List<DropBox>());
            // Picks the first box in list order whose position is within 4 units of the actor,
            // which may not be the nearest one.
            var box = boxes.FirstOrDefault(b =>
            {
                var left = actor.Orientation.Position;
                var right = b.Orientation.Position;
                return Position.Distance(left, right) <= 4f;
            });

            if (box != null)
            {
                box.Items.AddRange(itemIds);
                // Resources add to the box's totals, and the actor's
                // own resources are not reduced here.
                box.Resource1 += action.DropResources ? actor.Resource1 : 0;
                box.Resource2 += action.DropResources ? actor.Resource2 : 0;

                var itemIds_ = itemIds.Select(i => i.Id).ToList();
                var dropTriggerArgs = new DropTrigger.DropTriggerArgs(action.Identity, itemIds_, box.Id);
                trigger.Next(dropTriggerArgs);
            }
            else
            {
                var id = DropBoxDefines.RandomId();
                var position = actor.Orientation.Position;
                // New boxes are offset by 2 on x and z; for example, an actor at (10, 0, 5) gives
                // a box at (12, 0, 7).
                var boxPosition = new Position(position.x + 2f, position.y, position.z + 2f);
                var itemIds_ = itemIds.Select(i => i.Id).ToList();
                // The new box stores the same list of found items built above.
                boxes.Add(new DropBox
                {
                    Id = id,
                    Identity = action.Identity,
                    Items = itemIds,
                    Orientation = new Orientation(boxPosition, Rotation.Zero),
                    Resource1 = action.DropResources ? actor.Resource1 : 0,
                    Resource2 = action.DropResources ? actor.Resource2 : 0
                });

                var dropTriggerArgs = new DropTrigger.DropTriggerArgs(action.Identity, itemIds_, id);
                trigger.Next(dropTriggerArgs);
            }
        }

        private static void EquipNext(Engine engine, Actor actor, string itemId)
        {
            if (actor.Doll != null && actor.Doll.Any(kv => kv.Item != null && kv.Item.Id == itemId))
            {
                var dollType = actor.Doll.First(kv => kv.Item != null && kv.Item.Id == itemId).DollType;
                // Rebuilds the doll without the dropped item; entries with a null Item are left
                // out as well.
                actor.Doll = actor.Doll.Where(kv => kv.Item != null && kv.Item.Id != itemId).ToList();
                // The EquipAction names the freed slot with no item id and the first flag set.
                engine.Dispatch(new EquipAction(actor.Identity, dollType, null, true, false));
            }
        }
    }
}
