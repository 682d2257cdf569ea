/*
 * Authenticated response whose only added field is the deserialized loot; outside code cannot
 * construct it.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public class OpenBoxDef : BaseAuthResult
	{
		private OpenBoxDef()
		{
		}

		[JsonProperty("loot")]
		public LootDef Loot { get; private set; }
	}
}
