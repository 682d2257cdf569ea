/*
 * Describes an explosion: emitting actor, item id as EmitId, blast position and the identities it
 * hits; ThrowReducer fills Targets from actors within blast radius.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ExplodeAction : IdentityAction
    {
        public ExplodeAction(byte identity, string emitId, Position position, byte[] targets) : base(identity)
        {
            EmitId = emitId;
            Position = position;
            Targets = targets;
        }

        public string EmitId { get; private set; }
        public Position Position { get; private set; }
        public byte[] Targets { get; private set; }
    }
}
