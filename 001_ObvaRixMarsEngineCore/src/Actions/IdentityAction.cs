/*
 * Base for actions tied to one actor, named by a byte identity.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public abstract class IdentityAction : Action
    {
        public IdentityAction(byte identity)
        {
            Identity = identity;
        }

        public byte Identity { get; private set; }
    }
}
