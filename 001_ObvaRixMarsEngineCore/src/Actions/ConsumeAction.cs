namespace ObvaRix.Mars.Engine.Core.Actions
{
    /// <summary>
    /// Asks to consume an item, and the state byte picks the stage.
    /// </summary>
    public class ConsumeAction : IdentityAction
    {
        /// <summary>
        /// Values for State, as the item packets number them; Failed is sent only by the reducer.
        /// </summary>
        public const byte StatesStarted = 1;
        public const byte StatesProgressed = 2;
        public const byte StatesConsumed = 3;
        public const byte StatesFailed = 4;

        public ConsumeAction(byte identity, byte state, string itemId) : base(identity)
        {
            State = state;
            ItemId = itemId;
        }

        public byte State { get; private set; }
        public string ItemId { get; private set; }
    }
}
