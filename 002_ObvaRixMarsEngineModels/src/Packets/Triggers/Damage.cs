/*
 * Reports one projectile hit as a packet sent as protobuf or JSON: who fired, who was struck, how
 * much health was taken and whether the hit was critical.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// A projectile hit of Emitter on Target; Health 0 is a miss.
	/// </summary>
	[ProtoContract]
	public class Damage : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Damage() {
		}

		public Damage(byte emitter, byte target, int health, bool critical) {
			Emitter = emitter;
			Target = target;
			Health = health;
			Critical = critical;
		}

		/// <summary>
		/// ProtoMember numbers 1 to 4 are wire tags; renumbering them breaks decoding between
		/// peers.
		/// </summary>
		[ProtoMember(1), JsonProperty("emitter")] public byte Emitter { get; private set; }
		[ProtoMember(2), JsonProperty("target")] public byte Target { get; private set; }
		[ProtoMember(3), JsonProperty("health")] public int Health { get; private set; }
		[ProtoMember(4), JsonProperty("critical")] public bool Critical { get; private set; }
	}
}
