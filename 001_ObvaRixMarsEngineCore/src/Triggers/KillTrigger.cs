/*
 * A DirectTrigger for kills, whose args hold a killer byte, a target byte and an optional item in
 * read-only fields exposed through getters.
 */
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class KillTrigger : DirectTrigger<KillTrigger.KillTriggerArgs>
    {

        public class KillTriggerArgs
        {
            /// <summary>
            /// Named killer values; nothing in this class checks or applies them.
            /// </summary>
            public const byte KillerSqueeze = 54;
            public const byte KillerDisconnect = 55;

            private readonly byte killer;
            private readonly byte target;

            private readonly Item item;

            public KillTriggerArgs(byte killer, byte target, [CanBeNull] Item item)
            {
                this.killer = killer;
                this.target = target;

                this.item = item;
            }

            public byte Killer
            {
                get { return killer; }
            }

            public byte Target
            {
                get { return target; }
            }

            /// <summary>
            /// Null when the args were built without an item.
            /// </summary>
            [CanBeNull]
            public Item Item
            {
                get { return item; }
            }
        }

    }
}
