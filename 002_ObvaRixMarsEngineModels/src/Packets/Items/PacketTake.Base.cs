/*
 * Packet to pick up an item by id, with an optional drop box id.
 */
using JetBrains.Annotations;
using ProtoBuf;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Подобрать предмет
	/// </summary>
	[ProtoContract]
	public class Take : ICompactSerializable, IJsonSerializable {
		[UsedImplicitlyAttribute]
		private Take() {
		}
		
		/// <summary>
		/// Omitting dropBoxId stores an empty string rather than null, so DropBoxId is non-null
		/// whenever this constructor is used.
		/// </summary>
		public Take(string itemId, string dropBoxId = "") {
			ItemId = itemId;
			DropBoxId = dropBoxId;
		}

		[ProtoMember(1), JsonProperty("item_id")] public string ItemId { get; private set; }
		[ProtoMember(2), JsonProperty("drop_box_id")] public string DropBoxId { get; private set; }
	}
}
