using System;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// A shot of the emitter's active weapon. A shot that costs a round needs one in the clip.
    /// Damage is the weapon's DamageMultiplier, falling off linearly beyond the efficient distance
    /// to its floor at FireDistance (shotguns: ShotgunEfficientDistance and
    /// ShotgunMinimumEfficency; others: 1 - DamageReductionRate); beyond FireDistance the shot
    /// misses. A critical hit (CriticalHitRate) multiplies it by CriticalHitFactorRate.
    /// </summary>
    public class ProjectileReducer : Reducer<ProjectileAction>
    {
        public override void Reduce(Engine current, ProjectileAction action)
        {
            var emitter = current.World.FindActor(action.Emitter);
            if (emitter == null || emitter.Dead())
            {
                return;
            }

            var weapon = emitter.ActiveWeapon;
            var itemDef = current.Db.FindItemDef(weapon);
            if (itemDef == null)
            {
                return;
            }

            if (action.ReduceClips)
            {
                if (weapon.CurrentClipSize <= 0)
                {
                    return;
                }

                weapon.CurrentClipSize -= 1;
            }

            var target = current.World.FindActor(action.Target);
            if (!Hits.Hittable(current, emitter, target))
            {
                return;
            }

            var distance = Position.Distance(emitter.Orientation.Position, target.Orientation.Position);
            var critical = Randoms.Range(0f, 1f) < itemDef.CriticalHitRate;
            var damage = distance > itemDef.FireDistance
                ? 0
                : (int) (itemDef.DamageMultiplier * Falloff(itemDef, distance) * (critical ? itemDef.CriticalHitFactorRate : 1f));

            Hits.Apply(current, emitter, target, weapon, damage, critical && damage > 0);
        }

        private static float Falloff(ItemDef itemDef, float distance)
        {
            var shotgun = ItemDef.SubtypeShotgun == itemDef.Subkind;
            var efficient = shotgun ? itemDef.ShotgunEfficientDistance : itemDef.EfficientFiringDistance;
            var floor = shotgun ? itemDef.ShotgunMinimumEfficency : 1f - itemDef.DamageReductionRate;
            if (distance <= efficient || itemDef.FireDistance <= efficient)
            {
                return 1f;
            }

            return MathExtensions.Lerp(1f, floor, Math.Min((distance - efficient) / (itemDef.FireDistance - efficient), 1f));
        }
    }
}
