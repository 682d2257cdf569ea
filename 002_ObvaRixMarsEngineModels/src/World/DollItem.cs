using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Engine.Models.World {
    /// <summary>
    /// An item worn in a doll slot: 1 main weapon, 8 second weapon, 5 throwable, 6 consumable,
    /// 7 trap.
    /// </summary>
    [ProtoContract]
    public class DollItem : IJsonSerializable, ICompactSerializable {
        [UsedImplicitly]
        public DollItem() { }

        [ProtoMember(1)]
        [JsonProperty("doll_type")]
        public byte DollType { get; set; }

        [ProtoMember(2)]
        [JsonProperty("item")]
        public Item Item { get; set; }
    }
}
