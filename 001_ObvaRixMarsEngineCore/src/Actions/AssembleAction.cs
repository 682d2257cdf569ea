namespace ObvaRix.Mars.Engine.Core.Actions
{
    /// <summary>
    /// Asks to assemble by formula id, and the state byte picks the stage.
    /// </summary>
    public class AssembleAction : IdentityAction
    {
        public AssembleAction(byte identity, byte state, string formulaId) : base(identity)
        {
            State = state;
            FormulaId = formulaId;
        }

        public byte State { get; private set; }
        public string FormulaId { get; private set; }
    }
}
