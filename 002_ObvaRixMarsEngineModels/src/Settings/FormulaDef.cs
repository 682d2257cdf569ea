/*
 * JSON record of a formula, keyed by item_id. Db.FindFormula picks the one whose RootItemDefId
 * equals an ItemDef's RootId and copies every field into a Formula. The protected constructor
 * leaves creation to deserialization or to subclasses.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class FormulaDef : IJsonSerializable
    {
        [UsedImplicitly]
        protected FormulaDef() { }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("frame_id")]
        public string FrameDefId { get; set; }

        [JsonProperty("item_id")]
        public string RootItemDefId { get; set; }

        [JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        [JsonProperty("resource_2")]
        public int Resource2 { get; set; }

        [JsonProperty("assembles_after")]
        public float AssemblesAfter { get; set; }

        [JsonProperty("clip_size")]
        public int ClipSize { get; set; }
    }
}
