/*
 * A DirectTrigger for dropping, whose args record who dropped which item ids and an optional drop
 * box id.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class DropTrigger : DirectTrigger<DropTrigger.DropTriggerArgs>
    {

        public class DropTriggerArgs
        {
            public DropTriggerArgs(byte identity, List<string> itemIds, [CanBeNull] string dropBoxId)
            {
                Identity = identity;
                // Keeps the caller's list itself, so later changes to that list show through.
                ItemIds = itemIds;
                DropBoxId = dropBoxId;
            }

            public byte Identity { get; private set; }
            public List<string> ItemIds { get; private set; }

            /// <summary>
            /// May be null.
            /// </summary>
            [CanBeNull]
            public string DropBoxId { get; private set; }
        }

    }
}
