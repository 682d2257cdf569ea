/*
 * Groups the step patterns for four rarities and picks one by RarityToken.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class RarityPatternsDef : IJsonSerializable
    {
        private RarityPatternsDef() { }

        [JsonProperty("common")]
        public PatternStepsDef Common { get; private set; }

        [JsonProperty("uncommon")]
        public PatternStepsDef Uncommon { get; private set; }

        [JsonProperty("rare")]
        public PatternStepsDef Rare { get; private set; }

        [JsonProperty("legendary")]
        public PatternStepsDef Legendary { get; private set; }

        /// <summary>
        /// Uncommon, Rare and Legendary map to their own patterns; any other value falls to the
        /// default branch and gets Common. The result is null if that rarity's key was absent from
        /// the JSON.
        /// </summary>
        public PatternStepsDef GetRarityPatern(RarityToken rarity)
        {
            switch (rarity)
            {
                case RarityToken.Uncommon:
                    return Uncommon;
                case RarityToken.Rare:
                    return Rare;
                case RarityToken.Legendary:
                    return Legendary;
                default:
                    return Common;
            }
        }
    }
}
