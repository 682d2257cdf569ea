/*
 * Packet to disarm a trap by id, with the same 1–3 State values as Assemble and Consume.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Разминировать ловушку
	/// </summary>
	[ProtoContract]
	public class Disarm : ICompactSerializable, IJsonSerializable {
		public const byte Start = 1;
		public const byte Interrupt = 2;
		public const byte Complete = 3;

		[UsedImplicitlyAttribute]
		private Disarm() {
		}

		/// <summary>
		/// Takes id before state, unlike Assemble and Consume, which matches the protobuf field
		/// order here.
		/// </summary>
		public Disarm(string id, byte state) {
			Id = id;
			State = state;
		}
            
		[ProtoMember(1), JsonProperty("id")] public string Id { get; private set; }
		[ProtoMember(2), JsonProperty("state")] public byte State { get; private set; }
	}
}
