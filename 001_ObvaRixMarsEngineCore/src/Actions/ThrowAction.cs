/*
 * Carries a throw: actor, item id, landing position and Delay, which ThrowReducer adds as
 * milliseconds to the item's detonation delay.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ThrowAction : IdentityAction
    {
        public ThrowAction(byte identity, string itemId, Position position, int delay) : base(identity)
        {
            ItemId = itemId;
            Position = position;
            Delay = delay;
        }

        public string ItemId { get; private set; }
        public Position Position { get; private set; }
        public int Delay { get; private set; }
    }
}
