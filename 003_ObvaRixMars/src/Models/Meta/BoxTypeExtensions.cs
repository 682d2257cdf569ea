/*
 * Maps box types to the string keys and shop display names used for them, and string keys back to
 * types.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta
{
	public static class BoxTypeExtensions
	{
		private static readonly Dictionary <string, BoxType> NamesDictionary = new Dictionary<string, BoxType>
		{
			{"bronze", BoxType.Bronze},
			{"silver", BoxType.Silver},
			{"gold", BoxType.Gold},
			{"premium_1", BoxType.Premium1},
			{"premium_2", BoxType.Premium2},
			{"premium_3", BoxType.Premium3},
			{"special", BoxType.Special},
			{"fortune1", BoxType.Fortune1},
			{"fortune2", BoxType.Fortune2},
			{"fortune3", BoxType.Fortune3}
		};

		/// <summary>
		/// Only the three premium boxes have display names, built once when the class is first
		/// used.
		/// </summary>
		private static readonly Dictionary<BoxType, string> ShopItemsNames = new Dictionary<BoxType, string>()
		{
			{BoxType.Premium1, "Soldier's box".GetString()},
			{BoxType.Premium2, "Veteran's box".GetString()},
			{BoxType.Premium3, "Champion's box".GetString()},
		};

		/// <summary>
		/// Box types without a display name are logged as errors.
		/// </summary>
		public static string GetLocalizedString(this BoxType boxType)
		{
			var result = ShopItemsNames.First().Value;
			if (!ShopItemsNames.TryGetValue(boxType, out result))
			{
				WxLogger.Err(string.Format("Do not have localized for box type '{0}'", boxType));
			}
			return result;
		}

		/// <summary>
		/// Throws InvalidOperationException for a type missing from the key table.
		/// </summary>
		public static string GetKeyString(this BoxType boxType)
		{
			return NamesDictionary.First(x => x.Value == boxType).Key;
		}

		public static BoxType GetBoxTypeFromString(this string stringBoxType)
		{
			var result = BoxType.None;
			// The lookup is case-sensitive, so Gold does not match gold; null input returns
			// BoxType.None, and null or unknown names log a warning.
			if (stringBoxType == null || !NamesDictionary.TryGetValue(stringBoxType, out result))
			{
				WxLogger.Warn(string.Format("Do not have box type {0}", stringBoxType));
			}
			return result;
		}
	}
}
