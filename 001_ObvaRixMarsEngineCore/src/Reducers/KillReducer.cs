/*
 * Kills a living actor outright and publishes a kill trigger naming the action's killer with no
 * item. This happens at most once per victim id for this reducer instance, whose list is separate
 * from ExplodeReducer's. Missing or already-dead actors are ignored.
 */
namespace ObvaRix.Mars.Engine.Core.Reducers
{
    using Models.Settings;

    using Triggers;
    using Models.World;

    using Actions;
    using System.Collections.Generic;

    public class KillReducer : Reducer<KillAction>
    {
        private readonly List<byte> killLockIdentities = new List<byte>();

        public override void Reduce(Engine current, KillAction action)
        {
            var actor = current.World.FindActor(action.Identity);
            if (null == actor || actor.Dead()) return;

            // The damage is one more than health plus armour, for example 51 for 40 health and 10
            // armour.
            actor.Damage(actor.Health + actor.Armor + 1);

            if (!killLockIdentities.Contains(action.Identity))
            {
                var victim = action.Identity;
                var killTrigger = current.GetTrigger<KillTrigger>();

                killLockIdentities.Add(action.Identity);

                killTrigger.Next(new KillTrigger.KillTriggerArgs(action.Killer, victim, null));
            }
        }
    }
}
