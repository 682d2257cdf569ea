using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models.Commons {
    /// <summary>
    /// An item instance held by an actor or a drop box. DynamicDef is set only on generated loot.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(WorldItem))]
    public class Item : IJsonSerializable, ICompactSerializable {
        [UsedImplicitly]
        public Item() { }

        [ProtoMember(1)]
        [JsonProperty("id")]
        public string Id { get; set; }

        [ProtoMember(2)]
        [JsonProperty("current_clip_size")]
        public int CurrentClipSize { get; set; }

        [ProtoMember(3)]
        [JsonProperty("dynamic_def")]
        [CanBeNull]
        public DynamicItemDef DynamicDef { get; set; }

        /// <summary>
        /// True when the item's definition stacks more than one; an unknown item does not stack.
        /// </summary>
        public bool Stackable(Db db) {
            var itemDef = db.FindItemDef(this);
            return itemDef != null && itemDef.StackSize > 1;
        }

        /// <summary>
        /// True when taking the item applies it at once instead of filling an inventory slot
        /// (armor, ammo, resources, health), as the engine's take does; an unknown item is not.
        /// </summary>
        public bool IsAutomatic(Db db) {
            var itemDef = db.FindItemDef(this);
            return itemDef != null && (ItemDef.TypeEquipable == itemDef.Kind || ItemDef.TypeAmmo == itemDef.Kind ||
                                       ItemDef.TypeResources == itemDef.Kind ||
                                       ItemDef.TypeConsumable == itemDef.Kind && "health" == itemDef.Subkind);
        }

        /// <summary>
        /// A copy with no orientation, to be compared with items on the ground.
        /// </summary>
        public WorldItem AsWorldItem() {
            return new WorldItem(Id, CurrentClipSize, null) { DynamicDef = DynamicDef };
        }
    }
}
