/*
 * Quest state read from JSON: the quest itself, a count, and an array of reward sets, of which
 * ActualReward exposes the first.
 */
using System.Linq;

using Newtonsoft.Json;

using ObvaRix.Mars.Models.DailyRewards;

namespace ObvaRix.Mars.Models.Quests
{
	public class QuestsDataDef : IJsonSerializable
	{
		[JsonProperty("quest")]
		public QuestDataDef Quest { get; private set; }

		[JsonProperty("reward")]
		public GiftItemDef[][] Reward { get; private set; }

		[JsonProperty("count")]
		public int Count { get; private set; }

		public GiftItemDef[] ActualReward
		{
			// Returns null when Reward is null or empty, otherwise the first set. For example
			// [[a],[b]] gives [a].
			get { return Reward != null && Reward.Length > 0 ? Reward.FirstOrDefault() : null; }
		}
	}
}
