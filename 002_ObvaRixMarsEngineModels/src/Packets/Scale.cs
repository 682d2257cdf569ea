/*
 * Holds per-axis scale values read from protobuf or JSON.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets {
    /// <summary>
    /// Per-axis scale of a map object.
    /// </summary>
    [ProtoContract]
    public class Scale : ICompactSerializable, IJsonSerializable {
        /// <summary>
        /// This is the only constructor, so a Scale exists only through deserialization, and the
        /// private setters keep it read-only afterwards.
        /// </summary>
        [UsedImplicitly]
        private Scale() { }

        [ProtoMember(1), JsonProperty("x")] public float x { get; private set; }
        [ProtoMember(2), JsonProperty("y")] public float y { get; private set; }
        [ProtoMember(3), JsonProperty("z")] public float z { get; private set; }
    }
}
