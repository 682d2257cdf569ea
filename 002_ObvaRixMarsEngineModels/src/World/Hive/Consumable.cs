/*
 * Extends FormulaDef with a count read from the JSON key "count".
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.World.Hive
{
    public class Consumable : FormulaDef
    {
        [JsonProperty("count")]
        public int Count { get; private set; }
    }
}
