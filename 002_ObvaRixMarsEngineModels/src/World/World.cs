/*
 * World holds a world's serialized state: creation time, actors, and nullable lists of world
 * items, drop boxes, traps, effects and sprays. Hive and SettingsDef stay with it in memory but
 * both serializers skip them, so a deserialized World has them null until they are set again.
 * WorldDefines.Inflate builds a new World from a hive and settings at a given time.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.World {
    [ProtoContract]
    public class World : IJsonSerializable, ICompactSerializable {
        [UsedImplicitly]
        public World() { }

        [ProtoMember(1)]
        [JsonProperty("created_at")]
        public long CreatedAt { get; set; }

        [ProtoMember(2)]
        [JsonProperty("actors")]
        public List<Actor> Actors { get; set; }

        [ProtoMember(3)]
        [JsonProperty("items")]
        [CanBeNull]
        public List<WorldItem> Items { get; set; }

        [ProtoMember(4)]
        [JsonProperty("boxes")]
        [CanBeNull]
        public List<DropBox> Boxes { get; set; }

        [ProtoMember(5)]
        [JsonProperty("traps")]
        [CanBeNull]
        public List<TrapHook> Traps { get; set; }

        [ProtoMember(6)]
        [JsonProperty("effects")]
        [CanBeNull]
        public List<Effect> Effects { get; set; }

        [ProtoMember(7)]
        [JsonProperty("sprays")]
        [CanBeNull]
        public List<SprayDraw> Sprays { get; set; }

        /// <summary>
        /// Not serialized; code that needs hive data must reattach it after loading.
        /// </summary>
        [JsonIgnore]
        [ProtoIgnore]
        public Models.Hive Hive { get; set; }

        [JsonIgnore]
        [ProtoIgnore]
        public SettingsDef SettingsDef { get; set; }
    }

    public static class WorldDefines {
        public static World Inflate(Models.Hive hive, SettingsDef settings, long currentMillis) {
            // Only the first entry of hive.Items is used, and each item takes its start clip from
            // the definition whose Id equals its ItemDefId; First throws if hive.Items is empty or
            // no definition matches.
            var items = hive.Items.First().Value.Select(item => {
                var itemDef = settings.Items.First(iDef => iDef.Id == item.ItemDefId);
                return new WorldItem(item.Id, itemDef.StartClip, item.Point.AsOrientation());
            }).ToList();
            // Boxes, traps and effects start as empty lists while Sprays is left null, and every
            // actor is built from the same settings through ActorDefines.Inflate.
            var world = new World {
                CreatedAt = currentMillis,
                Hive = hive,
                SettingsDef = settings,
                Actors = hive.Actors.Select(a => a.Inflate(settings)).ToList(),
                Items = items,
                Boxes = new List<DropBox>(),
                Traps = new List<TrapHook>(),
                Effects = new List<Effect>()
            };
            return world;
        } }
}
