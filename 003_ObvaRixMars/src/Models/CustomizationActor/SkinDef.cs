using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.CustomizationActor
{
    /// <summary>
    /// A skin on offer. Its name is the enum member's name in the slot its type gives; the
    /// matching slot value is parsed from it.
    /// </summary>
    public class SkinDef : IJsonSerializable
    {
        private SkinDef()
        {
        }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("type")]
        public SkinType Type { get; private set; }

        /// <summary>
        /// Null for a skin that is not for sale.
        /// </summary>
        [JsonProperty("cost")]
        public int? Cost { get; private set; }

        /// <summary>
        /// True once the player owns the skin.
        /// </summary>
        [JsonProperty("canUse")]
        public bool CanUse { get; set; }

        public BodySkin? BodySkin => Type == SkinType.Body ? BodySkinExtensions.GetSkinTypeFromString(Name) : null;

        public HeadSkin? HeadSkin => Type == SkinType.Head ? HeadSkinExtensions.GetSkinTypeFromString(Name) : null;

        public LegsSkin? LegsSkin => Type == SkinType.Legs ? LegsSkinExtensions.GetSkinTypeFromString(Name) : null;

        public SpraySkin? SpraySkin => Type == SkinType.Spray ? SpraySkinExtensions.GetSkinTypeFromString(Name) : null;
    }

    public class SkinsDef : IJsonSerializable
    {
        private SkinsDef()
        {
        }

        [JsonProperty("skins")]
        public SkinDef[] Skins { get; private set; }
    }
}
