/*
 * Pairs an actor identity with a ProjectilesBuffer, held by reference as the caller gave it.
 */
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ProjectileBufferAction : IdentityAction
    {
        public ProjectileBufferAction(byte identity, ProjectilesBuffer buffer) : base(identity)
        {
            Buffer = buffer;
        }

        public ProjectilesBuffer Buffer { get; private set; }
    }
}
