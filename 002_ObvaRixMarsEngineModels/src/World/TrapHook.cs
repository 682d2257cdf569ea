/*
 * TrapHook stores an id, an item id, an emitter byte and a Position, set once in the constructor.
 * ObjectName prefixes the id with "wx:traphook:". It carries protobuf attributes but implements
 * only IJsonSerializable.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.World {
    [ProtoContract]
    public class TrapHook : IJsonSerializable {
        [UsedImplicitly]
        private TrapHook() { }

        public TrapHook(string id, string itemId, byte emitter, Position position) {
            Id = id;
            ItemId = itemId;
            Emitter = emitter;
            Position = position;
        }

        [ProtoMember(1)]
        [JsonProperty("id")]
        public string Id { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("item_id")]
        public string ItemId { get; private set; }

        /// <summary>
        /// The JSON key for Emitter is "identity", so JSON readers and writers must use that name.
        /// </summary>
        [ProtoMember(3)]
        [JsonProperty("identity")]
        public byte Emitter { get; private set; }

        [ProtoMember(4)]
        [JsonProperty("position")]
        public Position Position { get; private set; }
    }

    public static class TrapHookExtentions {
        public static string ObjectName(this TrapHook trapHook) {
            return "wx:traphook:" + trapHook.Id;
        }
    }
}
