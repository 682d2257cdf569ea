/*
 * Carries an actor identity, a byte state and a position, all set once in the constructor.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class SprayAction : IdentityAction
    {
        public SprayAction(byte identity, byte state, Position position) : base(identity)
        {
            State = state;
            Position = position;
        }

        public byte State { get; private set; }
        public Position Position { get; private set; }
    }
}
