/*
 * A DropBox carries an id, an identity byte, items, an orientation and two resource counts,
 * serialized under fixed protobuf field numbers and JSON keys. DropBoxDefines makes random ids and
 * turns an id into an object name, and the extensions derive that name from a box and test it for
 * items.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World {
    [ProtoContract]
    public class DropBox : IJsonSerializable, ICompactSerializable {
        /// <summary>
        /// The public parameterless constructor lets serializers create the object before filling
        /// its properties.
        /// </summary>
        [UsedImplicitly]
        public DropBox() { }

        /// <summary>
        /// Protobuf field numbers must stay stable for data already encoded.
        /// </summary>
        [ProtoMember(1)]
        [JsonProperty("id")]
        public string Id { get; set; }

        [ProtoMember(2)]
        [JsonProperty("identity")]
        public byte Identity { get; set; }

        [ProtoMember(3)]
        [JsonProperty("items")]
        public List<Item> Items { get; set; }

        [ProtoMember(4)]
        [JsonProperty("orientation")]
        public Orientation Orientation { get; set; }

        [ProtoMember(5)]
        [JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        [ProtoMember(6)]
        [JsonProperty("resource_2")]
        public int Resource2 { get; set; }
    }

    public static class DropBoxDefines {
        private const string NamePrefix = "wx:dropbox:";

        /// <summary>
        /// Eight characters from Randoms.RandomStringSimple; no uniqueness check is made here.
        /// </summary>
        public static string RandomId() {
            return Randoms.RandomStringSimple(8);
        }

        public static string ObjectNameOf(string dropBoxId) {
            return NamePrefix + dropBoxId;
        }
    }

    public static class DropBoxExtentions {
        public static string ObjectName(this DropBox dropBox) {
            return DropBoxDefines.ObjectNameOf(dropBox.Id);
        }

        /// <summary>
        /// Only Items decides emptiness: a null or empty list counts as empty even when Resource1
        /// or Resource2 is nonzero.
        /// </summary>
        public static bool IsEmpty(this DropBox dropBox) {
            return dropBox.Items.IsNullOrEmpty();
        }
    }
}
