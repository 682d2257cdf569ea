/*
 * Describes an item made at runtime that can be serialized as protobuf or as JSON. It can be
 * converted into an ItemDef, so Db.FindItemDef(Item) can treat a dynamic item like any defined
 * one.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    // NOTE inherits (incorrectly?) this to properly setial the models
    [ProtoContract]
    public class DynamicItemDef : ICompactSerializable, IJsonSerializable
    {

        [UsedImplicitly]
        public DynamicItemDef() { }
        
        /// <summary>
        /// ProtoMember numbers are the wire tags; renumbering one breaks reading data that was
        /// written with the old numbering.
        /// </summary>
        [ProtoMember(1), JsonProperty("type")]
        public string Kind { get; set; }
        
        [ProtoMember(2), JsonProperty("subtype")]
        public string Subkind { get; set; }

        [ProtoMember(3), JsonProperty("armor")]
        public int Armor { get; set; }
        
        [ProtoMember(4), JsonProperty("health")]
        public int Health { get; set; }

        [ProtoMember(5), JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        [ProtoMember(6), JsonProperty("resource_2")]
        public int Resource2 { get; set; }
    }

    public static class DynamicItemDefExtentions
    {
        /// <summary>
        /// Builds a new ItemDef on each call with an empty Id, Level -1 and the six copied fields;
        /// every other ItemDef property stays 0 or null.
        /// </summary>
        public static ItemDef AsItemDef(this DynamicItemDef itemDef)
        {
            return new ItemDef
            {
                Id = string.Empty,
                Level = -1, // ItemDef.LevelDefault
                Kind = itemDef.Kind,
                Subkind = itemDef.Subkind,
                Armor = itemDef.Armor,
                Health = itemDef.Health,
                Resource1 = itemDef.Resource1,
                Resource2 = itemDef.Resource2
            };
        }
    }
}
