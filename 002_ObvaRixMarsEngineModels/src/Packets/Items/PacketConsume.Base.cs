/*
 * Packet to use an item, carrying a byte State and the item id as protobuf fields 1–2 under the
 * JSON names "state" and "item_id".
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Использовать предмет
	/// </summary>
	[ProtoContract]
	public class Consume : ICompactSerializable, IJsonSerializable {
		public const byte Start = 1;
		public const byte Interrupt = 2;
		public const byte Complete = 3;

		/// <summary>
		/// The parameterless constructor stays private for serializers, which fill the private
		/// setters.
		/// </summary>
		[UsedImplicitlyAttribute]
		private Consume() {
		}
		
		public Consume(byte state, string itemId) {
			State = state;
			ItemId = itemId;
		}

		[ProtoMember(1), JsonProperty("state")] public byte State { get; private set; }
		[ProtoMember(2), JsonProperty("item_id")] public string ItemId { get; private set; }
	}
}
