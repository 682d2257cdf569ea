/*
 * Packet to drop items, carrying their ids in a single list.
 */
using JetBrains.Annotations;
using ProtoBuf;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Выбросить предмет из текущего слота
	/// </summary>
	[ProtoContract]
	public class Drop : ICompactSerializable, IJsonSerializable {
		[UsedImplicitlyAttribute]
		private Drop() {
		}
		
		/// <summary>
		/// Keeps the caller's list reference, so later changes to that list show up in the packet.
		/// </summary>
		public Drop(List<string> itemIds) {
			ItemIds = itemIds;
		}

		[ProtoMember(1), JsonProperty("item_ids")] public List<string> ItemIds { get; private set; }
	}
}
