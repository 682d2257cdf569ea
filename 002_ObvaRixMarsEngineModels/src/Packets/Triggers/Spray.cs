using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// An actor's spray changed state.
	/// </summary>
	[ProtoContract]
	public class Spray : ICompactSerializable, IJsonSerializable {
		/// <summary>
		/// Values for State, the numbering of the item packet that the action came in.
		/// </summary>
		public static class States {
			public const byte Start = 1;
			public const byte Cancel = 2;
			public const byte Launched = 3;
		}

		[UsedImplicitly]
		private Spray() {
		}

		public Spray(byte identity, byte state) {
			Identity = identity;
			State = state;
		}

		[ProtoMember(1), JsonProperty("identity")] public byte Identity { get; private set; }
		[ProtoMember(2), JsonProperty("state")] public byte State { get; private set; }
	}
}
