/*
 * Describes one token read from JSON: its id, upgrade pattern, an availability number and the item
 * ids it covers. Rarity and Type are parsed once from UpgradePattern and Id and cached in nullable
 * fields. Resource counts come from the root formula whose RootItemDefId equals Id, looked up in
 * the global MetaSettings.Settings, which must be loaded first.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class TokenModelDef : IJsonSerializable
    {
        [JsonIgnore]
        private RarityToken? rarity;

        [JsonIgnore]
        private TokenType? type;

        [JsonIgnore]
        private RootFormula rootFormula;

        private TokenModelDef() { }

        [JsonProperty("upgrade_pattern")]
        private string UpgradePattern { get; set; }

        [JsonProperty("pl_available")]
        public int PlayerAvailable { get; private set; }

        [JsonProperty("items")]
        public IEnumerable<string> Items { get; private set; }

        [JsonProperty("id")]
        private string Id { get; set; }

        [JsonIgnore]
        public RarityToken Rarity =>
            rarity ?? (rarity = RarityTokenExtensions.GetRarityItemFromString(UpgradePattern)).Value;

        [JsonIgnore]
        public TokenType Type => type ?? (type = TokenTypeExtensions.GetCardTypeFromString(Id)).Value;

        public bool ContainsItem(string id)
        {
            return Items.Contains(id);
        }

        /// <summary>
        /// The result is cached only when found, so a null match is searched again on every read.
        /// Equals here is the static object.Equals, so a null Id compares without throwing.
        /// </summary>
        [JsonIgnore]
        private RootFormula RootFormula => rootFormula ?? (rootFormula = MetaSettings.Settings.RootFormulas.FirstOrDefault(x => Equals(Id, x.RootItemDefId)));

        /// <summary>
        /// Returns 0 when no root formula matches this token's Id.
        /// </summary>
        [JsonIgnore]
        public int CountResource1 => RootFormula == null ? 0 : RootFormula.Resource1;

        [JsonIgnore]
        public int CountResource2 => RootFormula == null ? 0 : RootFormula.Resource2;
    }
}
