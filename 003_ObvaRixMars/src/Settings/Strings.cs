using System;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings
{
	/// <summary>
	/// Localised display texts for numbers, times and shop titles.
	/// </summary>
	public static class Strings
	{
		private const string StarterPackName = "starterPack1";

		/// <summary>
		/// Digits in groups, e.g. 1500 gives "1,500" under an en-US culture.
		/// </summary>
		public static string GetFormatedNumber(this int value)
		{
			return GetFormatedNumber((long) value);
		}

		public static string GetFormatedNumber(this long value)
		{
			return string.Format("{0:N0}", value);
		}

		/// <summary>
		/// A rating change with its sign, e.g. "+25" or "-10".
		/// </summary>
		public static string GetFormatedTextForDeltaRating(int delta)
		{
			return (delta > 0 ? "+" : string.Empty) + GetFormatedNumber(delta);
		}

		public static string GetMedkitCountFormated(int count)
		{
			return string.Format("x{0}", GetFormatedNumber(count));
		}

		/// <summary>
		/// An approximate time in milliseconds as "m:ss".
		/// </summary>
		public static string GetEstimateTime(long milliseconds)
		{
			return RichTime.mmss(TimeSpan.FromMilliseconds(Math.Max(0, milliseconds)));
		}

		public static string GetChestProccesingTime(long milliseconds)
		{
			return HoursMinutesSeconds(milliseconds);
		}

		public static string TimerInvate(long milliseconds)
		{
			return RichTime.ss(TimeSpan.FromMilliseconds(Math.Max(0, milliseconds)));
		}

		public static string StarterpackProccesingTime(long milliseconds)
		{
			return HoursMinutesSeconds(milliseconds);
		}

		public static string StarterpackPopupProccesingTime(long milliseconds)
		{
			return HoursMinutesSeconds(milliseconds);
		}

		public static string GetTitleShopItem(ShopProductDef product)
		{
			switch (product.Type)
			{
				case ProductType.Chest:
					return product.Item.GetBoxTypeFromString().GetLocalizedString();
				case ProductType.Currency:
					return _.GetString("Bucks");
				case ProductType.Inapp:
					return _.GetString("Gold");
				case ProductType.Consumable:
					return _.GetString("Medkits");
				default:
					return product.Id;
			}
		}

		public static string GetTitleActions(OfferDef offer)
		{
			return StarterPackName.Equals(offer.Name) ? _.GetString("Starter pack") : offer.Name;
		}

		/// <summary>
		/// "hh:mm:ss", e.g. 3 725 000 ms gives "01:02:05"; a negative time shows as zero.
		/// </summary>
		private static string HoursMinutesSeconds(long milliseconds)
		{
			var time = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
			return string.Format("{0:00}:{1:00}:{2:00}", (int) time.TotalHours, time.Minutes, time.Seconds);
		}
	}
}
