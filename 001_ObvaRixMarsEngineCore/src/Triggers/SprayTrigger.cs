/*
 * A DirectTrigger for spraying, whose args hold an identity, a state and a position, fixed at
 * construction.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class SprayTrigger : DirectTrigger<SprayTrigger.SprayTriggerArgs>
    {

        public class SprayTriggerArgs
        {
            public SprayTriggerArgs(byte identity, byte state, Position position)
            {
                Identity = identity;
                State = state;
                Position = position;
            }

            public byte Identity { get; private set; }
            public byte State { get; private set; }

            public Position Position { get; private set; }
        }

    }
}
