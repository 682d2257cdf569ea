/*
 * MatchSaveForward sends the finishing place. MachSaveDef reads back the BaseAuthResult fields
 * plus the rewards.
 */
using Newtonsoft.Json;

using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Players.Match
{
	public class MachSaveDef : BaseAuthResult
	{
		private MachSaveDef()
		{
		}

		[JsonProperty("reward")]
		public RewardsDef Rewards { get; private set; }
	}

	public class MatchSaveForward : IJsonSerializable
	{
		[JsonProperty("place")]
		public int Place { get; set; }
	}
}
