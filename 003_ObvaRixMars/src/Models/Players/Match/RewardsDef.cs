/*
 * Reward bundle read from JSON, mapping short keys to clearer names: "xp" to Experience and
 * "points" to VictoryPoints. The soft and hard amounts are longs.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Models.Players.Match
{
	public class RewardsDef : IJsonSerializable
	{
		private RewardsDef()
		{
		}

		[JsonProperty("xp")]
		public int Experience { get; private set; }

		[JsonProperty("points")]
		public int VictoryPoints { get; private set; }

		[JsonProperty("soft")]
		public long Soft { get; private set; }

		[JsonProperty("hard")]
		public long Hard { get; private set; }

		[JsonProperty("health")]
		public int Health { get; private set; }

		/// <summary>
		/// Stays null when the JSON has no "equipments" key.
		/// </summary>
		[JsonProperty("equipments")]
		public IEnumerable<PlayerEquipmentDef> Equipments { get; private set; }
	}
}
