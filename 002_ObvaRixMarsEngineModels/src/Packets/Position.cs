/*
 * Holds a point in world space that travels in packets as protobuf or JSON and converts to and
 * from Unity's Vector3. It also gives distance, interpolation, a random nearby point at the same
 * height and an Orientation with no rotation.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.Packets {
    [ProtoContract]
    public class Position : ICompactSerializable, IJsonSerializable {
        [UsedImplicitly]
        private Position() { }

        public Position(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Position(UnityEngine.Vector3 vector) : this(vector.x, vector.y, vector.z) { }

        [ProtoMember(1), JsonProperty("x")] public float x { get; private set; }
        [ProtoMember(2), JsonProperty("y")] public float y { get; private set; }
        [ProtoMember(3), JsonProperty("z")] public float z { get; private set; }

        /// <summary>
        /// Euclidean distance in all three axes.
        /// </summary>
        public static float Distance(Position a, Position b) {
            var dx = a.x - b.x;
            var dy = a.y - b.y;
            var dz = a.z - b.z;
            // Example: from (0, 0, 0) to (3, 0, 4) the squares add to 25, giving 5.
            return (float) Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public static Position Lerp(Position a, Position b, float t) {
            // Each axis is interpolated on its own with MathExtensions.Lerp, and the result is a
            // new Position.
            return new Position(MathExtensions.Lerp(a.x, b.x, t), MathExtensions.Lerp(a.y, b.y, t), MathExtensions.Lerp(a.z, b.z, t));
        }

        /// <summary>
        /// A random point on the ground plane (same y) within radius of this one.
        /// </summary>
        public Position Nearby(float radius) {
            var angle = Randoms.Range(0f, (float) (2 * Math.PI));
            // The square root of the uniform draw spreads points evenly over the disc's area
            // instead of bunching them at the centre; with radius 4 and a draw of 0.25 the point
            // lands 2 away.
            var distance = radius * (float) Math.Sqrt(Randoms.Range(0f, 1f));
            return new Position(x + distance * (float) Math.Cos(angle), y, z + distance * (float) Math.Sin(angle));
        }

        public UnityEngine.Vector3 ToVector() {
            return new UnityEngine.Vector3(x, y, z);
        }

        public Orientation AsOrientation() {
            return new Orientation(this, Rotation.Zero);
        }
    }
}
