/*
 * Base for JSON auth replies, holding the player data sent under the player key.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta
{
    public class BaseAuthResult : IJsonSerializable
    {
        public BaseAuthResult()
        {
        }

        [JsonProperty("player")]
        public PlayerMetaDataDef PlayerMetaData { get; private set; }
    }
}
