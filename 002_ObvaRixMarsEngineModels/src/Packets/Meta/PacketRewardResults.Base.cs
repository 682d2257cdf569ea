/*
 * Reward flags for a result, holding only LevelUp, sent as protobuf field 1 under the JSON name
 * "levelup".
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta {
	[ProtoContract]
	public class RewardResults : ICompactSerializable, IJsonSerializable {
		[UsedImplicitlyAttribute]
		public RewardResults() {
		}

		[ProtoMember(1)] [JsonProperty("levelup")] public bool LevelUp { get; set; }
	}
}
