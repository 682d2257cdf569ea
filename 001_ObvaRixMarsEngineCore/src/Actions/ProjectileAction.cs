/*
 * Describes one projectile going from an emitter to a target; it derives straight from Action, so
 * it has no Identity and names actors by Emitter and Target instead.
 */
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ProjectileAction : Action
    {
        /// <summary>
        /// ReduceClips is true unless the caller passes false.
        /// </summary>
        public ProjectileAction(byte emitter, byte target, Projectile projectile, bool reduceClips = true)
        {
            Emitter = emitter;
            Target = target;
            Projectile = projectile;
            ReduceClips = reduceClips;
        }

        public byte Emitter { get; private set; }
        public byte Target { get; private set; }
        public Projectile Projectile { get; private set; }
        public bool ReduceClips { get; private set; }

        public override string ToString()
        {
            return $"ProjectileAction(emitter: {Emitter} target: {Target} projectile: {Projectile} reduceClips: {ReduceClips})";
        }
    }
}
