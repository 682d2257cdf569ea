/*
 * A DirectTrigger for explosions, whose args carry the source identity, an emit id, a position,
 * the target identities, a damage amount and a render flag.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class ExplodeTrigger : DirectTrigger<ExplodeTrigger.ExplodeTriggerArgs>
    {

        public class ExplodeTriggerArgs
        {
            public ExplodeTriggerArgs(byte identity, string emitId, Position position, List<byte> targets, int damage, bool render)
            {
                Identity = identity;
                EmitId = emitId;
                Position = position;
                // Keeps the caller's list instance rather than a copy.
                Targets = targets;
                Damage = damage;
                Render = render;
            }

            public byte Identity { get; private set; }

            public string EmitId { get; private set; }
            public Position Position { get; private set; }

            public List<byte> Targets { get; private set; }
            public int Damage { get; private set; }
            public bool Render { get; private set; }
        }

    }
}
