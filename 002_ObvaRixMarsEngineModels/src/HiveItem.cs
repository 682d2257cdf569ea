using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// An item instance placed on the map for a wave.
    /// </summary>
    public class HiveItem : IJsonSerializable
    {
        [UsedImplicitly]
        private HiveItem()
        {
        }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("item_def_id")]
        public string ItemDefId { get; private set; }

        [JsonProperty("point")]
        public Position Point { get; private set; }
    }
}
