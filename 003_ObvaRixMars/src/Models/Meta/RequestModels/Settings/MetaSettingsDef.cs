/*
 * Forms the root of the meta settings document, gathering item definitions, rarity tokens and
 * patterns, crafting formulas, weapon details, power levels, box settings and the common settings
 * block. FindFormula joins two of these lists: it maps an item id to its root id through Items,
 * then to the matching root formula.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class MetaSettingsDef : IJsonSerializable
    {
        /// <summary>
        /// The constructor is private, so other code cannot construct an instance directly.
        /// </summary>
        private MetaSettingsDef() { }

        [JsonProperty("items")]
        public IEnumerable<ItemDef> Items { get; private set; }

        [JsonProperty("cardsRarity")]
        public RarityTockensDef RarityTokens { get; private set; }

        [JsonProperty("cardsRarityPatterns")]
        public RarityPatternsDef RarityPatterns { get; private set; }

        [JsonProperty("formulas")]
        public RootFormula[] RootFormulas { get; private set; }

        [JsonProperty("weaponDetails")]
        public IEnumerable<WeaponDetailDef> WeaponDetails { get; private set; }

        [JsonProperty("powerLevels")]
        public PowerLevel[] PowerLevels { get; private set; }

        [JsonProperty("boxes")]
        public BoxSettingsDef[] BoxesSettings { get; private set; }

        [JsonProperty("common")]
        public CommonSettingsDef CommonSettings { get; private set; }

        /// <summary>
        /// Returns a new Formula copied from the root formula, with OutputItemDefId set to the
        /// requested id. For example, item x whose RootId is r gets root formula r's values with
        /// output x. Returns null when either lookup finds nothing.
        /// </summary>
        public ObvaRix.Mars.Engine.Models.World.Formula FindFormula(string itemDefId)
        {
            // The first match wins on duplicate ids. Items and RootFormulas must be non-null here,
            // since FirstOrDefault throws on a null source.
            var itemDefOpt = Items.FirstOrDefault(i => i.Id == itemDefId);
            if (itemDefOpt != null)
            {
                var rootFormula = RootFormulas.FirstOrDefault(f => f.RootItemDefId == itemDefOpt.RootId);
                if (rootFormula != null)
                {
                    // A fresh instance is built on each call rather than returning the shared root
                    // formula, so setting OutputItemDefId does not touch RootFormulas.
                    var itemFormula = new ObvaRix.Mars.Engine.Models.World.Formula
                    {
                        Id = rootFormula.Id,
                        FrameDefId = rootFormula.FrameDefId,
                        RootItemDefId = rootFormula.RootItemDefId,
                        Resource1 = rootFormula.Resource1,
                        Resource2 = rootFormula.Resource2,
                        AssemblesAfter = rootFormula.AssemblesAfter,
                        ClipSize = rootFormula.ClipSize,
                        Count = rootFormula.Count,
                        OutputItemDefId = itemDefId
                    };

                    return itemFormula;
                }
            }

            return null;
        }
    }
}
