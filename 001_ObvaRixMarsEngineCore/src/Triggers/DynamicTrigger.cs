/*
 * A DirectTrigger whose args hold an emitter byte and a list of world items, stored as the
 * caller's own list instance.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class DynamicTrigger : DirectTrigger<DynamicTrigger.DynamicTriggerArgs>
    {

        public class DynamicTriggerArgs
        {
            public DynamicTriggerArgs(byte emitter, List<WorldItem> items)
            {
                Emitter = emitter;
                Items = items;
            }

            public byte Emitter { get; private set; }
            public List<WorldItem> Items { get; private set; }
        }

    }
}
