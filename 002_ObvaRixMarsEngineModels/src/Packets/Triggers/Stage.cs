using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// A zone stage starts (State 1) or starts to shrink (State 2); NextId is null on the last
	/// stage.
	/// </summary>
	[ProtoContract]
	public class Stage : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Stage() {
		}

		public Stage(string id, string nextId, byte state) {
			Id = id;
			NextId = nextId;
			State = state;
		}

		[ProtoMember(1), JsonProperty("id")] public string Id { get; private set; }
		[ProtoMember(2), JsonProperty("next_id")] public string NextId { get; private set; }
		[ProtoMember(3), JsonProperty("state")] public byte State { get; private set; }
	}
}
