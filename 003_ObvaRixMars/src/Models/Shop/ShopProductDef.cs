using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Shop
{
	/// <summary>
	/// A shop product as the server sends it. Type and currency arrive as strings and are mapped
	/// when read, like OfferDef's currency.
	/// </summary>
	public class ShopProductDef : IJsonSerializable
	{
		private ShopProductDef()
		{
		}

		[JsonProperty("id")]
		public string Id { get; private set; }

		public ProductType Type
		{
			get { return ProductTypeExtensions.GetProductTypeFromString(ProductTypeName); }
		}

		[JsonProperty("type")]
		private string ProductTypeName { get; set; }

		/// <summary>
		/// The box key of a chest.
		/// </summary>
		[JsonProperty("item")]
		public string Item { get; private set; }

		[JsonProperty("cost")]
		public float Cost { get; private set; }

		public Currency Currency
		{
			get { return CurrencyExtensions.GetCurrencyFromString(CurrencyType); }
		}

		[JsonProperty("currency")]
		private string CurrencyType { get; set; }

		[JsonProperty("hit")]
		public bool Hit { get; private set; }

		/// <summary>
		/// The saving shown on the product, in percent.
		/// </summary>
		[JsonProperty("save")]
		public int Save { get; private set; }

		[JsonProperty("minSoftPerChest")]
		public int MinSoftPerChest { get; private set; }

		[JsonProperty("maxSoftPerChest")]
		public int MaxSoftPerChest { get; private set; }

		[JsonProperty("plCardsPerChest")]
		public int PlCardsPerChest { get; private set; }

		[JsonProperty("guaranteedUncommon")]
		public int GuaranteedUncommon { get; private set; }

		[JsonProperty("guaranteedRare")]
		public int GuaranteedRare { get; private set; }
	}

	/// <summary>
	/// Root object of the shop's product list.
	/// </summary>
	public class ShopItemsDef : IJsonSerializable
	{
		private ShopItemsDef()
		{
		}

		[JsonProperty("items")]
		public ShopProductDef[] Items { get; private set; }
	}

	/// <summary>
	/// One shop tile: the product, its category and its level within the category, which picks
	/// the tile's icon.
	/// </summary>
	public class ShopElementIdentificator
	{
		public ShopElementIdentificator(ShopProductDef product, ProductType productType, int level)
		{
			Product = product;
			ProductType = productType;
			Level = level;
		}

		public ShopProductDef Product { get; private set; }

		public ProductType ProductType { get; private set; }

		public int Level { get; private set; }
	}
}
