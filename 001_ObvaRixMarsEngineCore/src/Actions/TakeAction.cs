namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class TakeAction : IdentityAction
    {
        /// <summary>
        /// The take trigger result for a full inventory (TakeReducer.ResultOverburden).
        /// </summary>
        public const byte StatesFailed = 2;

        /// <summary>
        /// DropBoxId is empty unless given.
        /// </summary>
        public TakeAction(byte identity, string itemId, string dropBoxId = "") : base(identity)
        {
            ItemId = itemId;
            DropBoxId = dropBoxId;
        }

        public string ItemId { get; private set; }
        public string DropBoxId { get; private set; }
    }
}
