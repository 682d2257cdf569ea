/*
 * A DirectTrigger for equip attempts, whose args record a success flag, an identity, a doll, an
 * item id and the shallow and auto-resolve flags, all set at construction.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class EquipTrigger : DirectTrigger<EquipTrigger.EquipTriggerArgs>
    {

        public class EquipTriggerArgs
        {
            public EquipTriggerArgs(bool success, byte identity, byte doll, string itemId, bool shallow, bool autoResolve)
            {
                Success = success;
                Identity = identity;
                Doll = doll;
                ItemId = itemId;
                Shallow = shallow;
                AutoResolve = autoResolve;
            }

            public bool Success { get; private set; }
            public byte Identity { get; private set; }
            public byte Doll { get; private set; }
            public string ItemId { get; private set; }
            public bool Shallow { get; private set; }
            public bool AutoResolve { get; private set; }
        }

    }
}
