/*
 * Packet to equip an item onto the doll chosen by a byte, with AutoResolve and Shallow flags, sent
 * as protobuf fields 1–4.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Одеть выбранное на куклу
	/// </summary>
	[ProtoContract]
	public class Equip : ICompactSerializable, IJsonSerializable {
		[UsedImplicitlyAttribute]
		private Equip() {
		}
		
		/// <summary>
		/// The arguments follow the protobuf field order, while the body assigns Shallow before
		/// AutoResolve; the order of assignment has no effect.
		/// </summary>
		public Equip(string itemId, byte doll, bool autoResolve, bool shallow) {
			ItemId = itemId;
			Doll = doll;
			Shallow = shallow;
			AutoResolve = autoResolve;
		}

		[ProtoMember(1), JsonProperty("item_id")]
		public string ItemId { get; private set; }

		[ProtoMember(2), JsonProperty("doll")]
		public byte Doll { get; private set; }

		[ProtoMember(3), JsonProperty("auto_resolve")]
		public bool AutoResolve { get; private set; }
		
		[ProtoMember(4), JsonProperty("shallow")]
		public bool Shallow { get; private set; }
	}
}
