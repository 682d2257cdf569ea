namespace ObvaRix.Mars.Engine.Core.Actions
{
    /// <summary>
    /// Asks to assemble by formula id, and the state byte picks the stage.
    /// </summary>
    public class AssembleAction : IdentityAction
    {
        /// <summary>
        /// Values for State, as the item packets number them; Failed is sent only by the reducer.
        /// </summary>
        public const byte StatesStarted = 1;
        public const byte StatesProgressed = 2;
        public const byte StatesFinished = 3;
        public const byte StatesFailed = 4;

        public AssembleAction(byte identity, byte state, string formulaId) : base(identity)
        {
            State = state;
            FormulaId = formulaId;
        }

        public byte State { get; private set; }
        public string FormulaId { get; private set; }
    }
}
