/*
 * Extends BaseAuthResult with an integer cost read from the JSON key cost.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class SkipCostDef : BaseAuthResult
    {
        public SkipCostDef() { }

        [JsonProperty("cost")]
        public int Cost { get; private set; }
    }
}
