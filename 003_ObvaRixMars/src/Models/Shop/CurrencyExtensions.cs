/*
 * Converts server currency strings to Currency values and formats prices per currency. The lookup
 * table is filled once in the static constructor.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Models.Shop
{
	public static class CurrencyExtensions
	{
		private static readonly Dictionary<string, Currency> namesDictionary;

		/// <summary>
		/// Only the exact, case-sensitive keys "hard" and "real" are known. Any other string throws
		/// KeyNotFoundException, and null throws ArgumentNullException.
		/// </summary>
		public static Currency GetCurrencyFromString(string stringCardType)
		{
			return namesDictionary[stringCardType];
		}

		public static string GetPriceLabel(this Currency currency, float priceValue)
		{
			var price = string.Empty;
			switch (currency)
			{
				case Currency.Hard:
					// N0 drops decimals and adds group separators in the current culture. In
					// en-US, 1500 gives "1,500 " with a trailing space.
					price = string.Format("{0:N0} ", priceValue);
					break;
				case Currency.Real:
					// Always shows two decimals with a dollar sign, so 4.99 gives "$4.99" and 5
					// gives "$5.00".
					price = string.Format("${0:0.00}", priceValue);
					break;
				default:
					// Any other currency gets the float's default ToString text.
					price = priceValue.ToString();
					break;
			}
			return price;
		}

		static CurrencyExtensions()
		{
			var currencyDictionary = new Dictionary<string, Currency>();
			currencyDictionary.Add("hard", Currency.Hard);
			currencyDictionary.Add("real", Currency.Real);
			namesDictionary = currencyDictionary;
		}
	}
}
