/*
 * Quest reward response: the BaseAuthResult fields plus the granted gift items under "reward".
 */
using Newtonsoft.Json;

using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Quests
{
	public class QuestRevard : BaseAuthResult
	{
		public QuestRevard()
		{
		}

		[JsonProperty("reward")]
		public GiftItemDef[] Reward { get; private set; }
	}
}
