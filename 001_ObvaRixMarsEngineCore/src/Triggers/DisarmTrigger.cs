/*
 * A DirectTrigger for disarming, whose args fix an identity, a state and an id at construction.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class DisarmTrigger : DirectTrigger<DisarmTrigger.DisarmTriggerArgs>
    {

        public class DisarmTriggerArgs
        {
            public DisarmTriggerArgs(byte identity, byte state, string id)
            {
                Identity = identity;
                State = state;
                Id = id;
            }

            public byte Identity { get; private set; }
            public byte State { get; private set; }
            public string Id { get; private set; }
        }

    }
}
