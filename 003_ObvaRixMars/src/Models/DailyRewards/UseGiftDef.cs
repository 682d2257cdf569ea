/*
 * Result of using a gift: the gift payload under "gift" and the soft and hard amounts under
 * "reward".
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.DailyRewards
{
	public class UseGiftDef : BaseAuthResult
	{
		private UseGiftDef()
		{
		}

		[JsonProperty("gift")]
		public InnerGift Reward { get; private set; }

		[JsonProperty("reward")]
		public WheelReward RevardSoftHard { get; private set; }
	}
}
