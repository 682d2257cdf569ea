/*
 * Holds one actor's live match state: identity, health, armor and its cap, two resource counters,
 * inventory, equipped doll items, pending thrown items, the active weapon and where it stands.
 * Unlike the packet types, every setter and the constructor are public, so the object can be
 * filled and changed in place. It travels as protobuf with tags 1 to 11 or as JSON.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.World {
    /// <summary>
    /// An actor of the match world. The lists and the active weapon may be null.
    /// </summary>
    [ProtoContract]
    public class Actor : IJsonSerializable, ICompactSerializable {
        [UsedImplicitly]
        public Actor() { }

        [ProtoMember(1)]
        [JsonProperty("identity")]
        public byte Identity { get; set; }

        [ProtoMember(2)]
        [JsonProperty("health")]
        public int Health { get; set; }

        [ProtoMember(3)]
        [JsonProperty("armor")]
        public int Armor { get; set; }

        [ProtoMember(4)]
        [JsonProperty("max_armor")]
        public int MaxArmor { get; set; }

        [ProtoMember(5)]
        [JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        [ProtoMember(6)]
        [JsonProperty("resource_2")]
        public int Resource2 { get; set; }

        [ProtoMember(7)]
        [JsonProperty("inventory")]
        public List<Item> Inventory { get; set; }

        [ProtoMember(8)]
        [JsonProperty("doll")]
        public List<DollItem> Doll { get; set; }

        /// <summary>
        /// Thrown items waiting to explode.
        /// </summary>
        [ProtoMember(9)]
        [JsonProperty("throwable_buffer")]
        public List<Item> ThrowableBuffer { get; set; }

        /// <summary>
        /// CanBeNull marks that no weapon may be held, so callers test it before reading its
        /// fields.
        /// </summary>
        [ProtoMember(10)]
        [JsonProperty("active_weapon")]
        [CanBeNull]
        public Item ActiveWeapon { get; set; }

        [ProtoMember(11)]
        [JsonProperty("orientation")]
        public Orientation Orientation { get; set; }
    }
}
