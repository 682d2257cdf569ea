/*
 * Supplies the shared match data the engine tests build on, as two raw JSON literals parsed on
 * request. SettingsJson defines items, formulas, effects, the loot rule and the default actor.
 * HiveJson places actors, stages, waves and ground items that refer to those definitions by id.
 * Tests hard-code numbers taken from here, such as clip sizes, damage, delays and radii, so
 * editing a value changes their expected results.
 */
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Tests
{
    /// <summary>
    /// A small match read from JSON as the meta server sends it: two actors (1 and 2, one team each),
    /// two waves, two stages, and the item, formula and effect definitions they use.
    /// </summary>
    public static class Fixtures
    {
        /// <summary>
        /// Item defs are 100 pistol, 200 ammo, 300 armor, 2000 medkit using effect 1, 3000
        /// throwable and 4000 trap using effect 2, and 1100 melee. Effect 1 adds 25 and effect 2
        /// deals 40. Formula f1 assembles a pistol from one resource_1, and the armor rule caps
        /// loot at two items.
        /// </summary>
        public const string SettingsJson = """
        {
          "items": [
            { "id": "100", "root_id": "100", "level": 1, "type": "weapon", "subtype": "pistol", "start_clip": 2, "max_clip": 10,
              "box_ammo_append": 5, "damage_multiplier": 20, "fire_distance": 50, "efficient_firing_distance": 30, "damage_reduction_rate": 0.5 },
            { "id": "200", "type": "ammo", "subtype": "ammo" },
            { "id": "300", "type": "equipable", "subtype": "armor", "armor": 30 },
            { "id": "2000", "root_id": "2000", "type": "consumable", "subtype": "medkit", "effects": [1], "consume_time": 1, "stack_size": 3 },
            { "id": "3000", "type": "throwable", "effects": [2], "detonation_delay": 1, "blast_radius": 5 },
            { "id": "4000", "type": "trap", "effects": [2], "setup_delay": 1, "trigger_radius": 2, "detonation_delay": 0.5 },
            { "id": "1100", "type": "weapon", "subtype": "melee", "damage_multiplier": 25, "fire_distance": 3 }
          ],
          "formulas": [ { "id": "f1", "frame_id": "-1", "item_id": "100", "resource_1": 1, "assembles_after": 1, "clip_size": 5 } ],
          "effects": [ { "id": 1, "type": "value", "value": 25, "duration": 3000 }, { "id": 2, "type": "value", "value": 40 } ],
          "dynamic_rules": { "rules": [ { "id": "r1", "type": "armor", "factor": 1, "drop_value": "rnd(10, 11)", "max_items": 2 } ] },
          "default_actor_def": { "id": 1, "health": 100, "armor": 0, "max_armor": 100, "inventory_size": 4 }
        }
        """;

        /// <summary>
        /// Ground items i1 to i7 belong to wave w1 and j1 to wave w2. Only actor 1 has slot_tokens
        /// and the consumable formula f2 for medkit 2000 with count 2. Stage s2 begins at 121,
        /// right after s1 ends at 120.
        /// </summary>
        public const string HiveJson = """
        {
          "id": "hive-1",
          "delay_time": 5000,
          "actors": [
            { "id": "p1", "identity": 1, "display_name": "One", "health": 100, "team": 1,
              "local_settings": { "slot_tokens": ["100", "#"] },
              "consumables": [ { "id": "f2", "frame_id": "-1", "item_id": "2000", "assembles_after": 1, "count": 2 } ] },
            { "id": "p2", "identity": 2, "display_name": "Two", "health": 100, "team": 2 }
          ],
          "stages": [
            { "id": "s1", "starts_after": 0, "shrinks_after": 60, "ends_after": 120, "damage": 5, "damage_delay": 1,
              "center": { "x": 0, "y": 0, "z": 0 }, "radius": 500 },
            { "id": "s2", "starts_after": 121, "shrinks_after": 180, "ends_after": 240, "damage": 10, "damage_delay": 10,
              "center": { "x": 100, "y": 0, "z": 0 }, "radius": 100 }
          ],
          "spawn_waves": [ { "id": "w1", "starts_after": 0 }, { "id": "w2", "starts_after": 30 } ],
          "items": {
            "w1": [
              { "id": "i1", "item_def_id": "100", "point": { "x": 1, "y": 0, "z": 1 } },
              { "id": "i2", "item_def_id": "200", "point": { "x": 1, "y": 0, "z": 2 } },
              { "id": "i3", "item_def_id": "300", "point": { "x": 2, "y": 0, "z": 1 } },
              { "id": "i4", "item_def_id": "2000", "point": { "x": 2, "y": 0, "z": 2 } },
              { "id": "i5", "item_def_id": "2000", "point": { "x": 3, "y": 0, "z": 2 } },
              { "id": "i6", "item_def_id": "3000", "point": { "x": 3, "y": 0, "z": 3 } },
              { "id": "i7", "item_def_id": "4000", "point": { "x": 4, "y": 0, "z": 3 } }
            ],
            "w2": [ { "id": "j1", "item_def_id": "100", "point": { "x": 50, "y": 0, "z": 50 } } ]
          }
        }
        """;

        public static SettingsDef Settings()
        {
            return SettingsJson.FromJson<SettingsDef>();
        }

        public static Hive Hive()
        {
            return HiveJson.FromJson<Hive>();
        }
    }
}
