using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Shop
{
	/// <summary>
	/// Server reply to a shop or offer purchase: the updated player and what was bought.
	/// </summary>
	public class ShopBuyUpdatedDef : BaseAuthResult
	{
		private ShopBuyUpdatedDef()
		{
		}

		[JsonProperty("loot")]
		public LootDef Loot { get; private set; }
	}
}
