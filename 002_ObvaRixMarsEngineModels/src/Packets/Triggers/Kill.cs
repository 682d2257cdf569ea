using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// One actor killed another; Killer 54 is the zone, 55 a disconnect. ItemId is null when no item was used.
	/// </summary>
	[ProtoContract]
	public class Kill : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Kill() {
		}

		public Kill(byte killer, byte target, string itemId) {
			Killer = killer;
			Target = target;
			ItemId = itemId;
		}

		[ProtoMember(1), JsonProperty("killer")] public byte Killer { get; private set; }
		[ProtoMember(2), JsonProperty("target")] public byte Target { get; private set; }
		[ProtoMember(3), JsonProperty("item_id")] public string ItemId { get; private set; }
	}
}
