/*
 * Reports each actor's death once. Every Step scans the world's actors; for a newly dead one it
 * dispatches a DynamicAction at its position, then a DropAction with every carried item id, and
 * only then emits its identity. Since Dispatch is synchronous, both actions are reduced before
 * subscribers hear of the death.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class DeathTrigger : Trigger<byte>
    {
        /// <summary>
        /// Identities already reported. The list is never cleared, so a reported identity is
        /// skipped from then on.
        /// </summary>
        private readonly List<byte> notified = new List<byte>();

        public override void Step(Engine engine)
        {
            if (!engine.World.Actors.IsNullOrEmpty())
            {
                foreach (Actor actor in engine.World.Actors)
                {
                    if (!actor.Dead() || notified.Contains(actor.Identity))
                    {
                        continue;
                    }

                    notified.Add(actor.Identity);

                    var dynamic = new DynamicAction(actor.Identity, actor.Orientation.Position);

                    engine.Dispatch(dynamic);

                    // A null inventory counts as empty, so no DropAction is sent.
                    var @items = actor.Inventory ?? new List<Models.Commons.Item>();
                    var @ids = @items.Select(i => i.Id).ToList();

                    if (!ids.IsNullOrEmpty())
                    {
                        var drop = new DropAction(actor.Identity, ids, true);
                        engine.Dispatch(drop);
                    }

                    Subject.OnNext(actor.Identity);
                }
            }
        }
    }
}
