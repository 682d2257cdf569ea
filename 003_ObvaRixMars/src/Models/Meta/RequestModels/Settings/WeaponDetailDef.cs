/*
 * Describes weapon details keyed by id, read from JSON as five numbered pairs of floats named with
 * _v and _d suffixes. A key missing from the JSON leaves its value at 0.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class WeaponDetailDef : IJsonSerializable
    {
        private WeaponDetailDef() { }

        /// <summary>
        /// Id is a string used for matching, and nothing in this class enforces uniqueness across
        /// the WeaponDetails list.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("param_1_v")]
        public float Param1V { get; private set; }

        [JsonProperty("param_1_d")]
        public float Param1D { get; private set; }

        [JsonProperty("param_2_v")]
        public float Param2V { get; private set; }

        [JsonProperty("param_2_d")]
        public float Param2D { get; private set; }

        [JsonProperty("param_3_v")]
        public float Param3V { get; private set; }

        [JsonProperty("param_3_d")]
        public float Param3D { get; private set; }

        [JsonProperty("param_4_v")]
        public float Param4V { get; private set; }

        [JsonProperty("param_4_d")]
        public float Param4D { get; private set; }

        [JsonProperty("param_5_v")]
        public float Param5V { get; private set; }

        [JsonProperty("param_5_d")]
        public float Param5D { get; private set; }
    }
}
