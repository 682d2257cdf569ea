/*
 * Works out what opening a box gave by comparing the player data returned for the opened box with
 * the metadata held before; soft is the difference of the two balances.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Models.Meta
{
	public class BoxContent
	{
		public readonly long Soft;
		public readonly Dictionary<TokenType, long> Blueprints;

		public BoxContent(OpenBoxDef obenedBoxData, MetaData metaData)
		{
			var playerTokens = metaData.Cards.Select(x => new IPair<TokenType, long>(x.Token.Type, x.Count)).ToArray();
			var boxTokens = obenedBoxData.PlayerMetaData.Blueprints.Select(x => new IPair<TokenType, long>(x.Token.Type, x.Count)).ToArray();
			Blueprints = new Dictionary<TokenType, long>();
			// A token the player lacked counts in full, and one held before counts only its
			// increase, so 3 held and 5 after gives 2.
			foreach (var newItem in boxTokens)
			{
				var t = playerTokens.FirstOrDefault(x => x.Type == newItem.Type);
				if (t == null)
				{
					//new card
					Blueprints.Add(newItem.Type, newItem.Count);
				}
				else if (t.Count < newItem.Count)
				{
					Blueprints.Add(newItem.Type, newItem.Count - t.Count);
				}
			}
			Soft = obenedBoxData.PlayerMetaData.Soft - metaData.Soft;
		}
	}
}
