namespace ObvaRix.Mars.Engine.Core.Actions
{
    /// <summary>
    /// Asks to disarm the object with this id, and the state byte picks the stage.
    /// </summary>
    public class DisarmAction : IdentityAction
    {
        /// <summary>
        /// Values for State, as the item packets number them.
        /// </summary>
        public const byte StatesStarted = 1;
        public const byte StatesProgressed = 2;
        public const byte StatesDisarmed = 3;

        public DisarmAction(byte identity, byte state, string id) : base(identity)
        {
            State = state;
            Id = id;
        }

        public byte State { get; private set; }
        public string Id { get; private set; }
    }
}
