/*
 * Authenticated response whose only added field is the deserialized loot.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public class AdditionalCardDef : BaseAuthResult
	{
		private AdditionalCardDef()
		{
		}

		[JsonProperty("loot")]
		public LootDef Loot { get; private set; }
	}
}
