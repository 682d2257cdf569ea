/*
 * Builds dropped loot items and recognises them by id. Each factory fills a DynamicItemDef with a
 * kind, a subkind and exactly one amount field. New then wraps it in a WorldItem placed at the
 * given position with zero rotation and a fresh random id under DynamicItemPrefix.
 */
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.Commons {
    /// <summary>
    /// Loot generated on a death. Its ids carry a prefix of their own, and its definition travels
    /// with the item as DynamicDef.
    /// </summary>
    public static class DynamicItems {
        public const string DynamicItemPrefix = "__wx_dynamic";

        /// <summary>
        /// Null or empty ids give false; any other id is a plain prefix test, so every id that
        /// begins with DynamicItemPrefix counts.
        /// </summary>
        public static bool IsDynamic(string itemId) {
            return !string.IsNullOrEmpty(itemId) && itemId.StartsWith(DynamicItemPrefix);
        }

        public static WorldItem Resource1(int amount, Position at) {
            return New(at, new DynamicItemDef { Kind = ItemDef.TypeResources, Subkind = DynamicRuleDef.TypeResource1, Resource1 = amount });
        }

        public static WorldItem Resource2(int amount, Position at) {
            return New(at, new DynamicItemDef { Kind = ItemDef.TypeResources, Subkind = DynamicRuleDef.TypeResource2, Resource2 = amount });
        }

        public static WorldItem Armor(int value, Position at) {
            return New(at, new DynamicItemDef { Kind = ItemDef.TypeEquipable, Subkind = DynamicRuleDef.TypeArmor, Armor = value });
        }

        public static WorldItem Health(int value, Position at) {
            return New(at, new DynamicItemDef { Kind = ItemDef.TypeConsumable, Subkind = DynamicRuleDef.TypeHealth, Health = value });
        }

        private static WorldItem New(Position at, DynamicItemDef def) {
            // The id is the prefix, a colon and eight random characters, which is the shape
            // IsDynamic later matches on.
            var id = DynamicItemPrefix + ":" + Randoms.RandomStringSimple(8);
            return new WorldItem(id, 0, at.AsOrientation()) { DynamicDef = def };
        }
    }
}
