/*
 * RootFormula adds a count to FormulaDef, Formula adds an output item definition id, and
 * OutputItemLevel looks that definition up in the settings to read its level.
 */
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models.World {
    public class RootFormula : FormulaDef {
        public const string NoFrameDefId = "-1";

        [JsonProperty("count")]
        public int Count { get; set; }
    }

    public class Formula : RootFormula {
        [JsonProperty("output_item_id")]
        public string OutputItemDefId { get; set; }
    }

    public static class FormulaExtensions {
        public static int OutputItemLevel(this Formula formula, Db db) {
            // The first definition with a matching Id wins; an unknown or null id gives level 0.
            var itemDef = db.SettingsDef.Items.FirstOrDefault(i => i.Id == formula.OutputItemDefId);
            return itemDef?.Level ?? 0;
        }
    }
}
