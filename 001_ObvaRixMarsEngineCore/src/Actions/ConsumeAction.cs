namespace ObvaRix.Mars.Engine.Core.Actions
{
    /// <summary>
    /// Asks to consume an item, and the state byte picks the stage.
    /// </summary>
    public class ConsumeAction : IdentityAction
    {
        public ConsumeAction(byte identity, byte state, string itemId) : base(identity)
        {
            State = state;
            ItemId = itemId;
        }

        public byte State { get; private set; }
        public string ItemId { get; private set; }
    }
}
