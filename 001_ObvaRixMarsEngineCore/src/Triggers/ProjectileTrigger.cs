/*
 * A DirectTrigger for projectile hits, whose args carry the emitter and target identities, an int
 * health value and a critical flag, all set at construction.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class ProjectileTrigger : DirectTrigger<ProjectileTrigger.ProjectileTriggerArgs>
    {
        
        public class ProjectileTriggerArgs
        {
            public ProjectileTriggerArgs(byte emitter, byte target, int health, bool critical)
            {
                Emitter = emitter;
                Target = target;
                Health = health;
                Critical = critical;
            }

            public byte Emitter { get; private set; }
            public byte Target { get; private set; }

            public int Health { get; private set; }
            public bool Critical { get; private set; }
        }

    }
}
