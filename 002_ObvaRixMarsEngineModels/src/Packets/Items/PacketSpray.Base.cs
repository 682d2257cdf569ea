/*
 * Packet to spray at a Position, staged by the State values Start, Interrupt and Complete.
 */
using JetBrains.Annotations;
using ProtoBuf;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Packets.Items {
	/// <summary>
	/// Использовать предмет
	/// </summary>
	[ProtoContract]
	public class Spray : ICompactSerializable, IJsonSerializable {
		public const byte Start = 1;
		public const byte Interrupt = 2;
		public const byte Complete = 3;

		/// <summary>
		/// Public, unlike the other packets here, so any caller can build a Spray with State 0 and
		/// no Position.
		/// </summary>
		[UsedImplicitlyAttribute]
		public Spray() {
		}
		
		public Spray(byte state, Position position) {
			State = state;
			Position = position;
		}

		[ProtoMember(1), JsonProperty("state")] public byte State { get; private set; }
		[ProtoMember(2), JsonProperty("position")] public Position Position { get; private set; }
	}
}
