/*
 * Pairs an actor identity with a target identity; ToString renders both, e.g. Melee(identity: 3
 * targetIdentity: 7).
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class MeleeAction : IdentityAction
    {
        public MeleeAction(byte identity, byte targetIdentity) : base(identity)
        {
            TargetIdentity = targetIdentity;
        }

        public byte TargetIdentity { get; private set; }

        public override string ToString()
        {
            return $"Melee(identity: {Identity} targetIdentity: {TargetIdentity})";
        }
    }
}
