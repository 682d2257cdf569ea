/*
 * Reports that an actor threw an item toward a point, as a packet sent as protobuf or JSON
 * carrying the thrower's one-byte identity and the target Position.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// An actor threw an item at a position.
	/// </summary>
	[ProtoContract]
	public class Throw : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Throw() {
		}

		public Throw(byte identity, Position position) {
			Identity = identity;
			Position = position;
		}

		[ProtoMember(1), JsonProperty("identity")] public byte Identity { get; private set; }
		[ProtoMember(2), JsonProperty("position")] public Position Position { get; private set; }
	}
}
