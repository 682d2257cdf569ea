/*
 * A DirectTrigger for take attempts, whose args record a success flag, an identity, an item key, a
 * quantity, a storage id and a shift flag.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class TakeTrigger : DirectTrigger<TakeTrigger.TakeTriggerArgs>
    {
        
        public class TakeTriggerArgs
        {
            public TakeTriggerArgs(bool success, byte identity, string itemKey, byte itemQuantity, string storageId, bool shift)
            {
                Success = success;
                Identity = identity;
                ItemKey = itemKey;
                ItemQuantity = itemQuantity;
                StorageId = storageId;
                Shift = shift;
            }

            public bool Success { get; private set; }
            public byte Identity { get; private set; }

            public string ItemKey { get; private set; }
            /// <summary>
            /// A byte, so the quantity ranges from 0 to 255.
            /// </summary>
            public byte ItemQuantity { get; private set; }

            public string StorageId { get; private set; }

            public bool Shift { get; private set; }
        }
        
    }
}
