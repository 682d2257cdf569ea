using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// A strike with the melee item every actor carries (SettingsDef.DefaultMlee): its
    /// DamageMultiplier in full, reported like a shot.
    /// </summary>
    public class MeleeReducer : Reducer<MeleeAction>
    {
        public override void Reduce(Engine current, MeleeAction action)
        {
            var emitter = current.World.FindActor(action.Identity);
            var target = current.World.FindActor(action.TargetIdentity);
            if (emitter == null || emitter.Dead() || !Hits.Hittable(current, emitter, target))
            {
                return;
            }

            var melee = current.Db.SettingsDef.DefaultMlee;
            var itemDef = current.Db.FindItemDef(melee);
            if (itemDef == null)
            {
                return;
            }

            Hits.Apply(current, emitter, target, melee, (int) itemDef.DamageMultiplier, false);
        }
    }
}
