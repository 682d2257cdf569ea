/*
 * SprayDraw stores an id, an emitter byte and a Position, set once in the constructor and
 * serialized to protobuf and JSON. ObjectName prefixes the id with "wx:spray:", so two sprays
 * share a name only if they share an id.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.World {
    [ProtoContract]
    public class SprayDraw : ICompactSerializable, IJsonSerializable {
        [UsedImplicitly]
        private SprayDraw() { }

        public SprayDraw(string id, byte emitter, Position position) {
            Id = id;
            Emitter = emitter;
            Position = position;
        }

        [ProtoMember(1)]
        [JsonProperty("id")]
        public string Id { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("emitter")]
        public byte Emitter { get; private set; }

        [ProtoMember(3)]
        [JsonProperty("position")]
        public Position Position { get; private set; }
    }

    public static class SprayDrawExtensions {
        public static string ObjectName(this SprayDraw sprayDraw) {
            return "wx:spray:" + sprayDraw.Id;
        }
    }
}
