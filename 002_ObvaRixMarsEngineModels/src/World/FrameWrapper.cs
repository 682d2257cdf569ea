/*
 * FrameWrapper bundles a Timeline, a World, a list of ready bytes and an optional EventsBuffer
 * into one object serialized to protobuf and JSON. The private constructor serves deserializers,
 * and other code fills the object once through the public constructor, since all setters are
 * private.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.World {
	[ProtoContract]
	public class FrameWrapper : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private FrameWrapper() { }

		public FrameWrapper(Timeline timeline, World world, List<byte> ready, [CanBeNull] EventsBuffer buffer) {
			Timeline = timeline;
			World = world;
			Ready = ready;
			Buffer = buffer;
		}

		[ProtoMember(1)]
		[JsonProperty("timeline")]
		public Timeline Timeline { get; private set; }

		[ProtoMember(2)]
		[JsonProperty("world")]
		public World World { get; private set; }

		[ProtoMember(3)]
		[JsonProperty("ready")]
		public List<byte> Ready { get; private set; }

		[ProtoMember(4)]
		[JsonProperty("buffer")]
		[CanBeNull]
		public EventsBuffer Buffer { get; private set; }
	}
}
