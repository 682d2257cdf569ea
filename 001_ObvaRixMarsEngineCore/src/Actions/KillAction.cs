/*
 * Pairs an actor identity with the byte identity of its killer.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class KillAction : IdentityAction
    {
        public KillAction(byte identity, byte killer) : base(identity)
        {
            Killer = killer;
        }

        public byte Killer { get; private set; }
    }
}
