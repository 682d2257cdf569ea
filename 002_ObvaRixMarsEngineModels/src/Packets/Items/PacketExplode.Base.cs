/*
 * Packet reporting an item's explosion at a Position, with its targets carried as a raw byte
 * array.
 */
using JetBrains.Annotations;
using ProtoBuf;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	[ProtoContract]
	public class Explode : ICompactSerializable, IJsonSerializable {
		[UsedImplicitlyAttribute]
		private Explode() {
		}
		
		/// <summary>
		/// All three values are stored as given; the byte array is not copied.
		/// </summary>
		public Explode(string itemId, Position position, byte[] targets) {
			ItemId = itemId;
			Position = position;
			Targets = targets;
		}

		[ProtoMember(1), JsonProperty("item_id")] public string ItemId { get; private set; }
		[ProtoMember(2), JsonProperty("position")] public Position Position { get; private set; }
		[ProtoMember(3), JsonProperty("targets")] public byte[] Targets { get; private set; }
	}
}
