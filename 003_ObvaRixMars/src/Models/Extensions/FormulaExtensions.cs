/*
 * Finds the card tied to a formula's root item and reads its rarity.
 */
using System;
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Extensions
{
    public static class FormulaExtensions
    {
        /// <summary>
        /// Collects the ids of every settings item whose RootId equals the formula's root. It then
        /// returns the first card, in MetaData order, whose item id is among them, or null if there
        /// is none.
        /// </summary>
        public static BlueprintDef CurrentCardDef(this Formula rootFormula)
        {
            var settings = MetaSettings.Settings;
            var metaData = MetaManager.Instance.MetaData;
            var cards = metaData.Cards.ToList();
            var connectedIds = settings.Items
                .Where(i => i.RootId == rootFormula.RootItemDefId)
                .Select(i => i.Id)
                .ToList();
            return cards.FirstOrDefault(f => connectedIds.Contains(f.Item.Id));
        }

        public static RarityToken Rarity(this Formula rootFormula)
        {
            var token = rootFormula.CurrentCardDef();
            // With no matching card the rarity falls back to RarityToken.Medkit.
            return token != null ? token.Token.Rarity : RarityToken.Medkit;
        }
    }
}
