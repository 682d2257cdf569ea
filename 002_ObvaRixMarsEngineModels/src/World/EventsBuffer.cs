/*
 * EventsBuffer holds two parallel lists, byte codes and byte-array packets, where index i of each
 * belongs to the same event. Merge appends one buffer after another into a new buffer. Filter
 * builds a new buffer without events whose packet is null or empty. Neither changes its inputs'
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World {
    [ProtoContract]
    public class EventsBuffer : ICompactSerializable, IJsonSerializable {
        public static EventsBuffer Empty() {
            var codes = new List<byte>();
            var packets = new List<byte[]>();
            return new EventsBuffer(codes, packets);
        }

        [UsedImplicitly]
        private EventsBuffer() {
            Codes = new List<byte>();
            Packets = new List<byte[]>();
        }

        /// <summary>
        /// The given lists are stored as they are, not copied, so later changes by the caller show
        /// through.
        /// </summary>
        public EventsBuffer(List<byte> codes, List<byte[]> packets) {
            Codes = codes;
            Packets = packets;
        }

        [ProtoMember(1)]
        [JsonProperty("codes")]
        public List<byte> Codes { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("packets")]
        public List<byte[]> Packets { get; private set; }
    }

    public static class EventsBufferExtensions {
        /// <summary>
        /// A null side counts as empty; a's codes and packets come before b's, so pairs stay
        /// aligned as long as each input is aligned.
        /// </summary>
        public static EventsBuffer Merge(this EventsBuffer a, EventsBuffer b) {
            var bufferA = a ?? EventsBuffer.Empty();
            var bufferB = b ?? EventsBuffer.Empty();
            var buffer = EventsBuffer.Empty();
            buffer.Codes.AddRange(bufferA.Codes);
            buffer.Codes.AddRange(bufferB.Codes);
            buffer.Packets.AddRange(bufferA.Packets);
            buffer.Packets.AddRange(bufferB.Packets);
            return buffer;
        }

        public static EventsBuffer Filter(this EventsBuffer buffer) {
            // The arrays are snapshots, and the loop runs over the length of Codes, so Packets
            // must have at least as many entries as Codes.
            var bufferCodes = buffer.Codes.ToArray();
            var bufferCount = bufferCodes.CountSafe();
            var bufferPackets = buffer.Packets.ToArray();
            var result = EventsBuffer.Empty();
            for (var i = 0; i < bufferCount; i++) {
                var code = bufferCodes[i];
                var packet = bufferPackets[i];
                // The code is dropped together with its packet so the pairing holds in the result.
                if (packet.IsNullOrEmpty()) continue;
                result.Codes.Add(code);
                result.Packets.Add(packet);
            }
            return result;
        }
    }
}
