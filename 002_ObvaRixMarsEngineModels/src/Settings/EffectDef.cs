/*
 * Read-only JSON record of an effect: an int id, a stack size and a duration, target and parameter
 * text, and a kind with a float Value.
 */
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class EffectDef : IJsonSerializable
    {
        /// <summary>
        /// Expected Target and Kind text; nothing here checks the JSON against these values, so any
        /// other text is kept as given.
        /// </summary>
        public const string TargetSelf = "self";
        public const string TargetEnemy = "enemy";

        public const string TypeValue = "value";
        public const string TypeMultiply = "multiply";

        private EffectDef() { }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("stack_size")]
        public int StackSize { get; private set; }

        [JsonProperty("duration")]
        public int Duration { get; private set; }

        [JsonProperty("target")]
        public string Target { get; private set; }

        [JsonProperty("parameter")]
        public string Parameter { get; private set; }

        [JsonProperty("type")]
        public string Kind { get; private set; }

        [JsonProperty("value")]
        public float Value { get; private set; }
    }
}
