/*
 * Result of a wheel spin, extending BaseAuthResult with the granted reward, the landed wheel item
 * and any loot.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.DailyRewards
{
	public class TwistWheelReward : BaseAuthResult
	{
		public TwistWheelReward()
		{
		}

		[JsonProperty("reward")]
		public WheelReward Reward { get; private set; }

		[JsonProperty("item")]
		public WheelItem Item { get; private set; }

		[JsonProperty("loot")]
		public LootDef Loot { get; private set; }
	}
}
