/*
 * Carries a rotation quaternion in packets as protobuf or JSON and converts to and from Unity's
 * Quaternion, keeping Unity's x, y, z, w order. Zero builds a new object on every read.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets {
    /// <summary>
    /// A rotation held as a quaternion.
    /// </summary>
    [ProtoContract]
    public class Rotation : ICompactSerializable, IJsonSerializable {
        /// <summary>
        /// No rotation (the identity quaternion).
        /// </summary>
        public static Rotation Zero => new Rotation(0f, 0f, 0f, 1f);

        [UsedImplicitly]
        private Rotation() { }

        /// <summary>
        /// Private, so outside code builds a Rotation only from a Quaternion or through Zero.
        /// </summary>
        private Rotation(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public Rotation(UnityEngine.Quaternion quaternion) : this(quaternion.x, quaternion.y, quaternion.z, quaternion.w) { }

        [ProtoMember(1), JsonProperty("x")] public float x { get; private set; }
        [ProtoMember(2), JsonProperty("y")] public float y { get; private set; }
        [ProtoMember(3), JsonProperty("z")] public float z { get; private set; }
        [ProtoMember(4), JsonProperty("w")] public float w { get; private set; }

        public UnityEngine.Quaternion ToQuaternion() {
            return new UnityEngine.Quaternion(x, y, z, w);
        }
    }
}
