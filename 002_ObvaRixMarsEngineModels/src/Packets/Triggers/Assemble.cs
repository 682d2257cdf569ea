using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// An actor's assemble of a formula changed state.
	/// </summary>
	[ProtoContract]
	public class Assemble : ICompactSerializable, IJsonSerializable {
		/// <summary>
		/// Values for State, the numbering of the item packet that the action came in.
		/// </summary>
		public static class States {
			public const byte Cancel = 2;
		}

		[UsedImplicitly]
		private Assemble() {
		}

		public Assemble(byte identity, string formulaId, byte state) {
			Identity = identity;
			FormulaId = formulaId;
			State = state;
		}

		[ProtoMember(1), JsonProperty("identity")] public byte Identity { get; private set; }
		[ProtoMember(2), JsonProperty("formula_id")] public string FormulaId { get; private set; }
		[ProtoMember(3), JsonProperty("state")] public byte State { get; private set; }
	}
}
