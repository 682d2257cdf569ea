/*
 * Result row pairing a consumable id with a count, used in the reduce lists of both MatchResults
 * and HiveResults.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta {
	[ProtoContract]
	public class ConsumableResults : IJsonSerializable, ICompactSerializable {
		[UsedImplicitlyAttribute]
		public ConsumableResults() {
		}

		[ProtoMember(1)] [JsonProperty("id")] public string Id { get; set; }
		[ProtoMember(2)] [JsonProperty("count")] public int Count { get; set; }
	}
}
