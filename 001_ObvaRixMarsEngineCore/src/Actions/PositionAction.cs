/*
 * Pairs an actor identity with a Position, both exposed as read-only properties.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class PositionAction : IdentityAction
    {
        public PositionAction(byte identity, Position position) : base(identity)
        {
            Position = position;
        }

        public Position Position { get; private set; }
    }
}
