/*
 * Carries a request to put an item into a numbered doll slot for one actor, with two optional
 * flags.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class EquipAction : IdentityAction
    {
        /// <summary>
        /// The consumable doll slot.
        /// </summary>
        public const byte DOLL_TYPE_FORWARD = 6;

        /// <summary>
        /// AutoResolve and Shallow default to false; ThrowReducer and TrapReducer pass a null item
        /// id with AutoResolve true for slots 5 and 7 after emptying them.
        /// </summary>
        public EquipAction(byte identity, byte doll, string itemId, bool autoResolve = false, bool shallow = false) : base(identity)
        {
            Doll = doll;
            ItemId = itemId;
            AutoResolve = autoResolve;
            Shallow = shallow;
        }

        public byte Doll { get; private set; }
        public string ItemId { get; private set; }
        public bool AutoResolve { get; private set; }
        public bool Shallow { get; private set; }
    }
}
