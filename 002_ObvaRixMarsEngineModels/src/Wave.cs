using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// A spawn wave: from StartsAfter seconds after the start, the ground holds the hive items
    /// listed under its Id.
    /// </summary>
    public class Wave : IJsonSerializable
    {
        [UsedImplicitly]
        private Wave()
        {
        }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("starts_after")]
        public long StartsAfter { get; private set; }
    }
}
