/*
 * Maps rarity tokens to and from lowercase wire strings through one dictionary. Looks up the card
 * power set for each rarity in the global meta settings.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Models.Meta
{
	public static class RarityTokenExtensions
	{
		private static readonly Dictionary<string, RarityToken> NamesDictionary = new Dictionary<string, RarityToken>
		{
			{"medkit", RarityToken.Medkit},
			{"frame", RarityToken.Frame},
			{"common", RarityToken.Common},
			{"uncommon", RarityToken.Uncommon},
			{"rare", RarityToken.Rare},
			{"legendary", RarityToken.Legendary}
		};
		
		public static string GetKeyString(this RarityToken boxType)
		{
			// Scans the dictionary linearly; First throws InvalidOperationException for a token
			// that has no entry.
			return NamesDictionary.First(x => x.Value == boxType).Key;
		}
		
		public static RarityToken GetRarityItemFromString(string stringBoxType)
		{
			// The indexer throws KeyNotFoundException for an unknown or differently cased string,
			// such as "Rare".
			return NamesDictionary[stringBoxType];
		}
		
		public static int PowerForRarity(this RarityToken rarity)
		{
			// Medkit, Frame, Legendary and any other unlisted value fall through and return 0.
			var powerForPatterns = 0;
			
			switch (rarity)
			{
				case RarityToken.Common:
					powerForPatterns = ObvaRix.Mars.Settings.Meta.MetaSettings.Settings.CommonSettings.CommonCardPower;
					break;
				
				case RarityToken.Uncommon:
					powerForPatterns = ObvaRix.Mars.Settings.Meta.MetaSettings.Settings.CommonSettings.UncommonCardPower;
					break;
				
				case RarityToken.Rare:
					powerForPatterns = ObvaRix.Mars.Settings.Meta.MetaSettings.Settings.CommonSettings.RareCardPower;
					break; 
			}
			
			return powerForPatterns;
		}
	}
}
