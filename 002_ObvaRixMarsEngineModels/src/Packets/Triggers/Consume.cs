using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// An actor's consume of an item changed state.
	/// </summary>
	[ProtoContract]
	public class Consume : ICompactSerializable, IJsonSerializable {
		/// <summary>
		/// Values for State, the numbering of the item packet that the action came in.
		/// </summary>
		public static class States {
			public const byte Start = 1;
			public const byte Cancel = 2;
			public const byte Complete = 3;
		}

		[UsedImplicitly]
		private Consume() {
		}

		public Consume(byte identity, string itemId, byte state) {
			Identity = identity;
			ItemId = itemId;
			State = state;
		}

		[ProtoMember(1), JsonProperty("identity")] public byte Identity { get; private set; }
		[ProtoMember(2), JsonProperty("item_id")] public string ItemId { get; private set; }
		[ProtoMember(3), JsonProperty("state")] public byte State { get; private set; }
	}
}
