/*
 * A DirectTrigger whose args pair an identity with an item id, both fixed at construction.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class NoclipTrigger : DirectTrigger<NoclipTrigger.NoclipTriggerArgs>
    {

        public class NoclipTriggerArgs
        {
            public NoclipTriggerArgs(byte identity, string itemId)
            {
                Identity = identity;
                ItemId = itemId;
            }

            public byte Identity { get; private set; }
            public string ItemId { get; private set; }
        }

    }
}
