/*
 * Carries a melee strike as a packet sent as protobuf or JSON, naming the struck actor by a
 * one-byte identity.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets {
	/// <summary>
	/// A melee strike on a target.
	/// </summary>
	[ProtoContract]
	public class Melee : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Melee() {
		}

		public Melee(byte targetIdentity) {
			TargetIdentity = targetIdentity;
		}

		[ProtoMember(1), JsonProperty("target_identity")] public byte TargetIdentity { get; private set; }
	}
}
