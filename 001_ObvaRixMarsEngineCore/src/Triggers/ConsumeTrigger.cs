/*
 * A DirectTrigger for consuming, whose args carry an identity, a state and an item id, fixed at
 * construction.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class ConsumeTrigger : DirectTrigger<ConsumeTrigger.ConsumeTriggerArgs>
    {

        public class ConsumeTriggerArgs
        {
            public ConsumeTriggerArgs(byte identity, byte state, string itemId)
            {
                Identity = identity;
                State = state;
                ItemId = itemId;
            }

            public byte Identity { get; private set; }
            public byte State { get; private set; }
            public string ItemId { get; private set; }
        }

    }
}
