/*
 * Converts the server's product-type strings ("currency", "inapp", "consumable", "chest", "token")
 * to ProductType, using a table filled once in the static constructor.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Models.Shop
{
	public static class ProductTypeExtensions
	{
		private static readonly Dictionary<string, ProductType> namesDictionary;

		public static ProductType GetProductTypeFromString(string stringCardType)
		{
			// The match is exact and case-sensitive. An unknown string throws KeyNotFoundException
			// and null throws ArgumentNullException.
			return namesDictionary[stringCardType];
		}

		static ProductTypeExtensions()
		{
			var productTypeDictionary = new Dictionary<string, ProductType>();
			productTypeDictionary.Add("currency", ProductType.Currency);
			productTypeDictionary.Add("inapp", ProductType.Inapp);
			productTypeDictionary.Add("consumable", ProductType.Consumable);
			productTypeDictionary.Add("chest", ProductType.Chest);
			productTypeDictionary.Add("token", ProductType.Token);
			namesDictionary = productTypeDictionary;
		}
	}
}
