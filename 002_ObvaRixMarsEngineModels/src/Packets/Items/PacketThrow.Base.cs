/*
 * Packet to throw an item toward a Position with an int Delay, sent as protobuf fields 1–3 under
 * the JSON names "item_id", "position" and "delay".
 */
using JetBrains.Annotations;
using ProtoBuf;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Установить ловушку на карту
	/// </summary>
	[ProtoContract]
	public class Throw : ICompactSerializable, IJsonSerializable {
		[UsedImplicitlyAttribute]
		private Throw() {
		}
		
		/// <summary>
		/// Delay is stored as given; nothing here checks its unit or range.
		/// </summary>
		public Throw(string itemId, Position position, int delay) {
			ItemId = itemId;
			Position = position;
			Delay = delay;
		}

		[ProtoMember(1), JsonProperty("item_id")] public string ItemId { get; private set; }
		[ProtoMember(2), JsonProperty("position")] public Position Position { get; private set; }
		[ProtoMember(3), JsonProperty("delay")] public int Delay { get; private set; }
	}
}
