namespace ObvaRix.Mars.Engine.Core.Actions
{
    /// <summary>
    /// Asks to disarm the object with this id, and the state byte picks the stage.
    /// </summary>
    public class DisarmAction : IdentityAction
    {
        public DisarmAction(byte identity, byte state, string id) : base(identity)
        {
            State = state;
            Id = id;
        }

        public byte State { get; private set; }
        public string Id { get; private set; }
    }
}
