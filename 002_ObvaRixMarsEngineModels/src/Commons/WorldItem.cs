using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.Commons {
    /// <summary>
    /// An item lying in the world at an orientation.
    /// </summary>
    [ProtoContract]
    public class WorldItem : Item {
        [UsedImplicitly]
        private WorldItem() { }

        /// <summary>
        /// A hive item starts with its definition's StartClip, or 0 without a definition.
        /// </summary>
        public WorldItem(HiveItem item, [CanBeNull] ItemDef def)
            : this(item.Id, def?.StartClip ?? 0, item.Point.AsOrientation()) { }

        public WorldItem(string id, int currentClipSize, Orientation orientation) {
            Id = id;
            CurrentClipSize = currentClipSize;
            Orientation = orientation;
        }

        [ProtoMember(1)]
        [JsonProperty("orientation")]
        public Orientation Orientation { get; private set; }

        /// <summary>
        /// The plain item that goes into an inventory: same id, clip and dynamic definition.
        /// </summary>
        public Item AsItem() {
            return new Item { Id = Id, CurrentClipSize = CurrentClipSize, DynamicDef = DynamicDef };
        }
    }

    public static class WorldItemExtensions {
        public static string ObjectName(this WorldItem item) {
            return "wx:item:" + item.Id;
        }
    }
}
