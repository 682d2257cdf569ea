/*
 * Read-only JSON record that links a trigger text and a float probability to an array of int
 * effect values; all setters are private.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class ProcDef : IJsonSerializable
    {
        private ProcDef() { }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("trigger")]
        public string Trigger { get; private set; }

        [JsonProperty("probability")]
        public float Probability { get; private set; }

        [JsonProperty("effects")]
        public int[] Effects { get; private set; }
    }
}
