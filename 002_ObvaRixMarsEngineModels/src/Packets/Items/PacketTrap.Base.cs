/*
 * Packet to set a trap at a Position, staged by the State values Start, Interrupt and Complete,
 * where Position is optional.
 */
using JetBrains.Annotations;
using ProtoBuf;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Установить ловушку на карту
	/// </summary>
	[ProtoContract]
	public class Trap : ICompactSerializable, IJsonSerializable {
		public const byte Start = 1;
		public const byte Interrupt = 2;
		public const byte Complete = 3;

		[UsedImplicitlyAttribute]
		private Trap() {
		}
		
		public Trap(string itemId, byte state, Position position) {
			ItemId = itemId;
			State = state;
			Position = position;
		}

		[ProtoMember(1), JsonProperty("item_id")]
		public string ItemId { get; private set; }

		[ProtoMember(2), JsonProperty("state")]
		public byte State { get; private set; }

		/// <summary>
		/// CanBeNull and Required.Default let the JSON omit the position or set it to null, so
		/// readers must check Position before using it.
		/// </summary>
		[CanBeNull, ProtoMember(3), JsonProperty("position", Required = Required.Default)]
		public Position Position { get; private set; }
	}
}
