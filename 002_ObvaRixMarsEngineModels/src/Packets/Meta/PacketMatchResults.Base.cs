/*
 * Per-player match outcome holding Exp, Soft, Honor, Rating, Place and consumable reductions, all
 * filled through public setters.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta {
	[ProtoContract]
	public class MatchResults : ICompactSerializable, IJsonSerializable {
		[UsedImplicitlyAttribute]
		public MatchResults() {
		}

		[ProtoMember(1)] [JsonProperty("xp")] public int Exp { get; set; }
		[ProtoMember(2)] [JsonProperty("soft")] public int Soft { get; set; }
		[ProtoMember(3)] [JsonProperty("points")] public int Honor { get; set; }
		[ProtoMember(4)] [JsonProperty("ratingPoints")] public int Rating { get; set; }
		/// <summary>
		/// Serialized as "equipments_reduce" and field 5 here, but as "consumable_reduce" and field
		/// 7 in HiveResults.
		/// </summary>
		[ProtoMember(5)] [JsonProperty("equipments_reduce")] public List<ConsumableResults> ConsumableReduces { get; set; }
		[ProtoMember(6)] [JsonProperty("place")] public int Place { get; set; }
	}
}
