/*
 * An Effect records an id, an identity byte and two long timestamps, serializable to protobuf and
 * JSON. Copy builds a new Effect with a different EndsAfter, and equality compares only Id and
 * Identity.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.World {
    [ProtoContract]
    public class Effect : IJsonSerializable, ICompactSerializable {
        [UsedImplicitly]
        public Effect() { }

        /// <summary>
        /// This resolves to Extensions.Equals rather than object.Equals because the Effect overload
        /// is more specific; CreatedAt and EndsAfter do not affect the result.
        /// </summary>
        public bool Equals(Effect other) {
            return Extensions.Equals(this, other);
        }

        [ProtoMember(1)]
        [JsonProperty("id")]
        public int Id { get; set; }

        [ProtoMember(2)]
        [JsonProperty("identity")]
        public byte Identity { get; set; }

        [ProtoMember(3)]
        [JsonProperty("created_at")]
        public long CreatedAt { get; set; }

        [ProtoMember(4)]
        [JsonProperty("ends_after")]
        public long EndsAfter { get; set; }
    }

    internal static class Extensions {
        /// <summary>
        /// Id, Identity and CreatedAt carry over, only EndsAfter takes the new value, and the
        /// source effect is left unchanged.
        /// </summary>
        public static Effect Copy(this Effect effect, long endsAfter) {
            return new Effect {
                Id = effect.Id,
                Identity = effect.Identity,
                CreatedAt = effect.CreatedAt,
                EndsAfter = endsAfter
            };
        }

        public static bool Equals(this Effect effect, Effect other) {
            return effect.Id == other.Id
                   && effect.Identity == other.Identity;
        }
    }
}
