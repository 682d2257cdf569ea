/*
 * Carries an actor's trap state, item id and position; TrapReducer uses State 1 to start setup, 2
 * to report progress and 3 to place.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class TrapAction : IdentityAction
    {

        public TrapAction(byte identity, byte state, string itemId, Position position) : base(identity)
        {
            State = state;
            ItemId = itemId;
            Position = position;
        }

        public byte State { get; private set; }
        public string ItemId { get; private set; }
        public Position Position { get; private set; }
    }
}
