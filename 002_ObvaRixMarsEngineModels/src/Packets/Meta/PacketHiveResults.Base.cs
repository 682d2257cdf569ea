/*
 * Per-player result record for a hive, holding rewards, consumable reductions, placement and
 * kills, along with a nested RewardResults and a free-form Json string. Callers fill it through
 * public setters after the parameterless constructor.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta {
	[ProtoContract]
	public class HiveResults : IJsonSerializable, ICompactSerializable {
		[UsedImplicitlyAttribute]
		public HiveResults() {
		}

		[ProtoMember(1)] [JsonProperty("player_id")] public string PlayerId { get; set; }
		[ProtoMember(2)] [JsonProperty("identity")] public byte Identity { get; set; }
		/// <summary>
		/// JSON names differ from the property names here: Exp is "xp", Honor is "points" and
		/// Rating is "ratingPoints", so renaming a property keeps its wire name.
		/// </summary>
		[ProtoMember(3)] [JsonProperty("xp")] public int Exp { get; set; }
		[ProtoMember(4)] [JsonProperty("soft")] public int Soft { get; set; }
		[ProtoMember(5)] [JsonProperty("points")] public int Honor { get; set; }
		[ProtoMember(6)] [JsonProperty("ratingPoints")] public int Rating { get; set; }
		/// <summary>
		/// This list is null unless it is set, since the constructor creates none.
		/// </summary>
		[ProtoMember(7)] [JsonProperty("consumable_reduce")] public List<ConsumableResults> ConsumableReduces { get; set; }
		[ProtoMember(8)] [JsonProperty("killer")] public byte Killer { get; set; }
		[ProtoMember(9)] [JsonProperty("item_id")] public string ItemId { get; set; }
		[ProtoMember(10)] [JsonProperty("place")] public int Place { get; set; }
		[ProtoMember(11)] [JsonProperty("kills")] public int Kills { get; set; }
		[ProtoMember(12)] [JsonProperty("hive_id")] public string HiveId { get; set; }
		[ProtoMember(13)] [JsonProperty("reward_results")] public RewardResults RewardResults { get; set; }
		
		[ProtoMember(14)] [JsonProperty("json")] public string Json { get; set; }
	}
}
