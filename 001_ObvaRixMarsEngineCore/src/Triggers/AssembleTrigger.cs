/*
 * A DirectTrigger for assembling, whose args hold an identity, a state and a formula id, set once
 * in the constructor.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class AssembleTrigger : DirectTrigger<AssembleTrigger.AssembleTriggerArgs>
    {
        
        public class AssembleTriggerArgs
        {
            public AssembleTriggerArgs(byte identity, byte state, string formulaId)
            {
                Identity = identity;
                State = state;
                FormulaId = formulaId;
            }

            public byte Identity { get; private set; }
            public byte State { get; private set; }
            public string FormulaId { get; private set; }
        }
        
    }
}
