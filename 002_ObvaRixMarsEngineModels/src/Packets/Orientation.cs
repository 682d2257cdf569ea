using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets {
    /// <summary>
    /// Where an actor or object stands and faces, with flags telling how it moves.
    /// </summary>
    [ProtoContract]
    public class Orientation : ICompactSerializable, IJsonSerializable {
        [Flags]
        public enum Types : int {
            None = 0,
            Move = 1,
            Rotate = 2,
            Force = 4,
            IsAim = 8,
            GraduallyInvisible = 16,
            Object = 32
        }

        public static Orientation Zero => new Orientation(new Position(0f, 0f, 0f), Rotation.Zero);

        /// <summary>
        /// Where the transform stands and faces in the world, with the given flags.
        /// </summary>
        public static Orientation From(UnityEngine.Transform transform, Types typeFlags) {
            return new Orientation(new Position(transform.position), new Rotation(transform.rotation), typeFlags);
        }

        [UsedImplicitly]
        private Orientation() { }

        public Orientation(Position position, Rotation rotation, Types typeFlags = Types.None) {
            Position = position;
            Rotation = rotation;
            TypeFlags = typeFlags;
        }

        [ProtoMember(1), JsonProperty("position")] public Position Position { get; private set; }
        [ProtoMember(2), JsonProperty("rotation")] public Rotation Rotation { get; private set; }
        [ProtoMember(3), JsonProperty("type_flags")] public Types TypeFlags { get; private set; }
    }
}
