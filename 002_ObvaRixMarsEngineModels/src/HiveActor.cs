/*
 * Holds one match participant's profile as it arrives in JSON: identity, display data, level and
 * rating, skin names per body part, team, local settings and consumables. Every property has a
 * private setter and the only constructor is private. Values are therefore set by Json.NET through
 * the snake_case names in the JsonProperty attributes and stay read-only afterwards.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// A player of the match as the meta server knows it. Health is the actor's max health.
    /// </summary>
    public class HiveActor : IJsonSerializable
    {
        /// <summary>
        /// Kept for the deserializer, which falls back to a non-public default constructor when no
        /// public one exists.
        /// </summary>
        [UsedImplicitly]
        private HiveActor()
        {
        }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("identity")]
        public byte Identity { get; private set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; private set; }

        [JsonProperty("level")]
        public int Level { get; private set; }

        [JsonProperty("rating")]
        public int Rating { get; private set; }

        [JsonProperty("country_code")]
        public string CountryCode { get; private set; }

        [JsonProperty("head_skin")]
        public string HeadSkin { get; private set; }

        [JsonProperty("legs_skin")]
        public string LegsSkin { get; private set; }

        [JsonProperty("body_skin")]
        public string BodySkin { get; private set; }

        [JsonProperty("spray_skin")]
        public string SpraySkin { get; private set; }

        [JsonProperty("health")]
        public int Health { get; private set; }

        [JsonProperty("team")]
        public int Team { get; private set; }

        [JsonProperty("local_settings")]
        public LocalSettings LocalSettings { get; private set; }

        [JsonProperty("consumables")]
        public List<Consumable> Consumables { get; private set; }
    }
}
