/*
 * Reports an actor's death as a packet sent as protobuf or JSON, pairing the dead actor's one-byte
 * identity with its HiveResults.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets.Meta;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// An actor died; Results are that player's results.
	/// </summary>
	[ProtoContract]
	public class Death : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Death() {
		}

		/// <summary>
		/// Results is stored as given; nothing here checks it for null.
		/// </summary>
		public Death(byte identity, HiveResults results) {
			Identity = identity;
			Results = results;
		}

		[ProtoMember(1), JsonProperty("identity")] public byte Identity { get; private set; }
		[ProtoMember(2), JsonProperty("results")] public HiveResults Results { get; private set; }
	}
}
