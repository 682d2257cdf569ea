using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// What a shot or a strike does to its target, shared by ProjectileReducer and MeleeReducer.
    /// </summary>
    internal static class Hits
    {
        /// <summary>
        /// Whether the target can be hit by the emitter: alive, not the emitter, not its ally.
        /// </summary>
        public static bool Hittable(Engine current, Actor emitter, Actor target)
        {
            return target != null && !target.Dead() && target.Identity != emitter.Identity &&
                   !current.Db.Hive.IsAlly(emitter.Identity, target.Identity);
        }

        /// <summary>
        /// Armor soaks the damage first. The damage is booked for the emitter and as income it
        /// earned from the target; 0 damage is reported as a miss. A target killed here is
        /// reported once, with the item that killed it.
        /// </summary>
        public static void Apply(Engine current, Actor emitter, Actor target, Item item, int damage, bool critical)
        {
            target.Damage(damage);
            current.Tracker.Increment(emitter.Identity, TrackerColumns.Damage, damage);
            current.Tracker.IncrementIncome(target.Identity, emitter.Identity, damage);

            current.GetTrigger<ProjectileTrigger>()
                .Next(new ProjectileTrigger.ProjectileTriggerArgs(emitter.Identity, target.Identity, damage, critical));

            if (target.Dead())
            {
                current.Tracker.Increment(emitter.Identity, TrackerColumns.Kill);
                current.GetTrigger<KillTrigger>()
                    .Next(new KillTrigger.KillTriggerArgs(emitter.Identity, target.Identity, item));
            }
        }
    }
}
