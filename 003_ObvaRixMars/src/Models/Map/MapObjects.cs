/*
 * Describes placed map objects and expands compact records into them. Each compact record names a
 * prefab and a buffer size shared by its children, and Unpack turns every child into its own
 * MapObject, with an Orientation of type Object built from the child's position and rotation. Both
 * classes serialize to protobuf by field number and to JSON under the named keys.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Models.Map
{
    [ProtoContract]
    public class MapObject : ObvaRix.Mars.Engine.Models.ICompactSerializable, ObvaRix.Mars.Engine.Models.IJsonSerializable
    {
        [JsonConstructor]
        [UsedImplicitly]
        private MapObject()
        {
        }

        public MapObject(string id, string prefabName, int bufferSize, Orientation orientation, Scale scale)
        {
            Id = id;
            PrefabName = prefabName;
            BufferSize = bufferSize;
            Orientation = orientation;
            Scale = scale;
        }

        /// <summary>
        /// Protobuf field numbers 1 to 5 fix the wire layout, so renumbering them breaks reading of
        /// data written before.
        /// </summary>
        [ProtoMember(1), JsonProperty("id")] public string Id { get; private set; }

        [ProtoMember(2), JsonProperty("prefab_name")]
        public string PrefabName { get; private set; }

        [ProtoMember(3), JsonProperty("buffer_size")]
        public int BufferSize { get; private set; }

        [ProtoMember(4), JsonProperty("orientation")]
        public Orientation Orientation { get; private set; }

        [ProtoMember(5), JsonProperty("scale")] public Scale Scale { get; private set; }
    }

    [ProtoContract]
    public class MapObjectsWrapper : ObvaRix.Mars.Engine.Models.ICompactSerializable, ObvaRix.Mars.Engine.Models.IJsonSerializable
    {
        [JsonConstructor]
        [UsedImplicitly]
        private MapObjectsWrapper()
        {
        }

        public MapObjectsWrapper(List<CompactMapObject> mapObjects)
        {
            MapObjects = mapObjects;
        }

        [ProtoMember(1)]
        [JsonProperty("map_objects")]
        public List<CompactMapObject> MapObjects { get; private set; }

        public static List<MapObject> Unpack(List<CompactMapObject> mapObjects)
        {
            var results = new List<MapObject>();
            // Ids count from zero within each compact record, so a record for prefab crate with
            // two children yields crate:0 and crate:1. A record with null Children adds nothing.
            mapObjects.ForEach(o =>
            {
                var postfix = 0;
                o.Children?.ForEach(c =>
                {
                    var id = o.PrefabName + ":" + postfix;
                    var orientation = new Orientation(c.Position, c.Rotation, Orientation.Types.Object);
                    results.Add(new MapObject(id, o.PrefabName, o.BufferSize, orientation, c.Scale));
                    postfix++;
                });
            });
            return results;
        }
    }
}
