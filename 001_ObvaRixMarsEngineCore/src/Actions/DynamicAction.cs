/*
 * Pairs an actor identity with a position, with no other data or behaviour.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class DynamicAction : IdentityAction
    {
        public DynamicAction(byte identity, Position position) : base(identity)
        {
            Position = position;
        }

        public Position Position { get; private set; }
    }
}
