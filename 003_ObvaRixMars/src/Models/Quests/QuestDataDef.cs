/*
 * One quest's definition: its number, a type string, the required count and the gift items it
 * grants. Values are set only through deserialization.
 */
using Newtonsoft.Json;

using ObvaRix.Mars.Models.DailyRewards;

namespace ObvaRix.Mars.Models.Quests
{
	public class QuestDataDef : IJsonSerializable
	{
		[JsonProperty("number")]
		public int Number { get; private set; }

		[JsonProperty("type")]
		public string Type { get; private set; }

		[JsonProperty("count")]
		public int Count { get; private set; }

		[JsonProperty("reward")]
		public GiftItemDef[] Reward { get; private set; }
	}
}
