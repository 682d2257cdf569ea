/*
 * Reports the outcome of picking up an item as a packet sent as protobuf or JSON: a one-byte
 * result code, the item id and, for generated loot, its DynamicItemDef.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// The result of a take (TakeResult); ItemDef is set for generated loot.
	/// </summary>
	[ProtoContract]
	public class Take : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Take() {
		}

		/// <summary>
		/// All three values are stored as given; itemDef is left null for items that are not
		/// generated loot.
		/// </summary>
		public Take(byte result, string itemId, DynamicItemDef itemDef) {
			Result = result;
			ItemId = itemId;
			ItemDef = itemDef;
		}

		[ProtoMember(1), JsonProperty("result")] public byte Result { get; private set; }
		[ProtoMember(2), JsonProperty("item_id")] public string ItemId { get; private set; }
		[ProtoMember(3), JsonProperty("item_def")] public DynamicItemDef ItemDef { get; private set; }
	}
}
