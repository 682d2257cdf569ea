/*
 * Read-only JSON record of a hive instance: its id, its IPv4 address as plain text, its name and
 * its region. Once Json.NET fills the private setters, other code can only read them.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.World.Hive
{
    public class HiveInstance : IJsonSerializable
    {
        [UsedImplicitly]
        private HiveInstance() {}

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("ipv4")]
        public string Ipv4 { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("region")]
        public string Region { get; private set; }
    }
}
