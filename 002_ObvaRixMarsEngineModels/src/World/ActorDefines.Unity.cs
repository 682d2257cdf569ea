/*
 * Extension methods read and change an Actor: a death test, its object name, damage split between
 * armor and health, the two weapon slots of its doll, and a count of carried items. That count
 * leaves out inventory entries the doll already covers. InventoryDistinct feeds
 * CalculateInventorySize, and both look up item definitions through Hive.Db. ActorDefines builds a
 * fresh Actor from a HiveActor and parses the identity back out of a name made by ObjectName, so
 * the one prefix constant ties naming and parsing together.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World {
    public static class ActorExtensions {
        public static bool Dead(this Actor actor) {
            // Zero counts as dead, so health landing exactly on 0 is death; Damage can also drive
            // health below zero.
            return actor.Health <= 0;
        }

        public static string ObjectName(this Actor actor) {
            return ActorDefines.ObjectNamePrefix + actor.Identity;
        }

        public static int CalculateInventorySize(this Actor actor, Hive.Db db) {
            // Only doll slots that hold an item are counted; a null Doll counts as 0.
            var dollCount = actor.Doll?.Count(entry => entry.Item != null) ?? 0;
            var inventoryCount = actor.InventoryDistinct(db).CountSafe();
            return dollCount + inventoryCount;
        }

        public static IEnumerable<KeyValuePair<byte, Item>> DollWeaponList(this Actor actor) {
            var dolls = actor.Doll ?? new List<DollItem>();
            var weapon1 = dolls.FirstOrDefault(i => i.DollType == 1);
            var weapon2 = dolls.FirstOrDefault(i => i.DollType == 8);

            // The result always holds two entries, slot 1 first and slot 8 second, with a null
            // Item for a slot that is empty or absent.
            var filtered = new List<KeyValuePair<byte, Item>> {
                new KeyValuePair<byte, Item>(1, weapon1?.Item),
                new KeyValuePair<byte, Item>(8, weapon2?.Item)
            }.Where(e => e.Key == 1 || e.Key == 8).OrderBy(e => e.Key);
            return filtered.ToList();
        }

        public static void Damage(this Actor actor, int damageValue, bool isAbsolute = false) {
            // With isAbsolute the armor is skipped and the whole value comes off health, leaving
            // armor untouched.
            if (isAbsolute) {
                actor.Health -= damageValue;
                return;
            }

            // Negative armor absorbs nothing.
            if (actor.Armor < 0) {
                actor.Health -= damageValue;
                return;
            }

            // Armor soaks up to its own value and the rest reaches health: armor 30 with damage 50
            // gives armor 0 and health down 20, damage 20 gives armor 10 and no health loss, and
            // armor 0 passes all damage through.
            var absorbedDamage = damageValue > actor.Armor ? actor.Armor : damageValue;
            var pureHealthDamage = damageValue > actor.Armor ? damageValue - actor.Armor : 0;

            actor.Armor -= absorbedDamage;
            actor.Health -= pureHealthDamage;
        }

        /// <summary>
        /// Builds the inventory items not already represented by the doll, keeping every weapon but
        /// only the first non-weapon of each item definition.
        /// </summary>
        public static List<Item> InventoryDistinct(this Actor actor, Hive.Db db) {
            var buffer = new List<Item>();
            var doll = actor.Doll ?? new List<DollItem>();

            var inventory = actor.Inventory ?? new List<Item>();
            inventory.ForEach(item => {
                var itemDef = db.FindItemDef(item);
                // Items whose definition cannot be found are left out.
                if (itemDef == null) return;


                var doubleItemCheck = doll.Any(dollItem => dollItem.Item != null && dollItem.Item.Id == item.Id);
                var doubleTypeCheck = doll.Where(p => p.Item != null).Any(dollItem => {
                    var dollItemDef = dollItem.Item != null ? db.FindItemDef(dollItem.Item) : null;
                    return dollItemDef != null && dollItemDef.Id == itemDef.Id && dollItem.Item.Stackable(db);
                });
                // An item is skipped if the same item, by Id, is equipped, or if an equipped
                // stackable item shares its definition.
                if (doubleItemCheck) return;
                if (doubleTypeCheck) return;

                // True on an empty buffer, so the first item of a definition always passes; a
                // later non-weapon whose definition is already buffered fails.
                var itemsTypeCheck = buffer.All(i => {
                    var bufItemDef = db.FindItemDef(i);
                    return bufItemDef != null && bufItemDef.Id != itemDef.Id;
                });
                if (itemDef.Kind == "weapon" | itemsTypeCheck) {
                    buffer.Add(item);
                }
            });
            return buffer;
        }
    }

    public static class ActorDefines {
        public const string ObjectNamePrefix = "wx:actor:";

        /// <summary>
        /// The world actor at the map origin with empty bags: health from the hive actor (or the
        /// default actor definition when unset), armor and max armor from the default actor
        /// definition.
        /// </summary>
        public static Actor Inflate(this HiveActor actor, SettingsDef settings) {
            var actorDef = settings.DefaultActorDef;
            return new Actor {
                Identity = actor.Identity,
                Health = actor.Health > 0 ? actor.Health : actorDef.Health,
                Armor = actorDef.Armor,
                MaxArmor = actorDef.MaxArmor,
                Inventory = new List<Item>(),
                Doll = new List<DollItem>(),
                ThrowableBuffer = new List<Item>(),
                Orientation = Orientation.Zero
            };
        }

        /// <summary>
        /// The identity in an actor object's name (ObjectName); 0 for a name that holds none.
        /// </summary>
        public static byte ParseIdentity(string objectName) {
            // Example: "wx:actor:12" gives 12, while "wx:actor:300" gives 0 because 300 does not
            // fit in a byte; a failed parse also yields 0, so identity 0 cannot be told apart from
            // no identity.
            byte identity;
            return objectName != null && objectName.StartsWith(ObjectNamePrefix) &&
                   byte.TryParse(objectName.Substring(ObjectNamePrefix.Length), out identity)
                ? identity
                : (byte) 0;
        }
    }
}
