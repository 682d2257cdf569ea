/*
 * Lists tokens in six groups (medkit, frame and four rarities) and finds the token whose item list
 * contains a given item id. The groups are concatenated once into a cached array, which GetToken
 * then searches.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class RarityTockensDef : IJsonSerializable
    {
        /// <summary>
        /// Holds the cache for AllCardsRarity; JsonIgnore keeps it out of serialization.
        /// </summary>
        [JsonIgnore]
        private TokenModelDef[] allCardsRarity;

        private RarityTockensDef() { }

        [JsonProperty("medkit")]
        public IEnumerable<TokenModelDef> Medkit { get; private set; }

        [JsonProperty("frame")]
        public IEnumerable<TokenModelDef> Frame { get; private set; }

        [JsonProperty("common")]
        public IEnumerable<TokenModelDef> Common { get; private set; }

        [JsonProperty("uncommon")]
        public IEnumerable<TokenModelDef> Uncommon { get; private set; }

        [JsonProperty("rare")]
        public IEnumerable<TokenModelDef> Rare { get; private set; }

        [JsonProperty("legendary")]
        public IEnumerable<TokenModelDef> Legendary { get; private set; }

        /// <summary>
        /// Returns null when no group lists the id. An id listed in several tokens resolves to the
        /// first one in Medkit, Frame, Common, Uncommon, Rare, Legendary order.
        /// </summary>
        [CanBeNull]
        public TokenModelDef GetToken(string itemDefId)
        {
            return AllCardsRarity.FirstOrDefault(x => x.ContainsItem(itemDefId));
        }

        /// <summary>
        /// Built on first use, so all six groups must be non-null by then, since Concat throws on a
        /// null argument. ToArray fixes the contents, so later reads do not re-enumerate the
        /// groups.
        /// </summary>
        [JsonIgnore]
        private IEnumerable<TokenModelDef> AllCardsRarity => allCardsRarity ??  (allCardsRarity = Medkit
                                                                      .Concat(Frame)
                                                                      .Concat(Common)
                                                                      .Concat(Uncommon)
                                                                      .Concat(Rare)
                                                                      .Concat(Legendary)
                                                                      .ToArray());
    }
}
