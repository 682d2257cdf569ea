using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets {
	/// <summary>
	/// A packet from one actor: PayloadType is the Codes value of the compact payload it carries.
	/// </summary>
	[ProtoContract]
	public class Identity : ICompactSerializable, IJsonSerializable {
		public static Identity New(byte who, byte payloadType, ICompactSerializable payload) {
			return new Identity(who, payloadType, payload.AsCompact());
		}

		[UsedImplicitly]
		private Identity() {
		}

		private Identity(byte who, byte payloadType, byte[] payload) {
			Who = who;
			PayloadType = payloadType;
			Payload = payload;
		}

		[ProtoMember(1), JsonProperty("who")] public byte Who { get; private set; }
		[ProtoMember(2), JsonProperty("payload_type")] public byte PayloadType { get; private set; }
		[ProtoMember(3), JsonProperty("payload")] public byte[] Payload { get; private set; }

		/// <summary>
		/// An absent payload reads as an empty one.
		/// </summary>
		public T GetBytesAs<T>() where T : ICompactSerializable {
			return (Payload ?? new byte[0]).FromCompact<T>();
		}
	}
}
