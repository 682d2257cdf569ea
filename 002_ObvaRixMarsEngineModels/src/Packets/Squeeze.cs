using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets {
	/// <summary>
	/// The zone now and the one it shrinks to. NextCenter is null on the last stage; identities
	/// are null and damage 0 on ticks that hurt nobody.
	/// </summary>
	[ProtoContract]
	public class Squeeze : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Squeeze() {
		}

		public Squeeze(Position center, float radius, [CanBeNull] Position nextCenter, float nextRadius,
			[CanBeNull] List<byte> squeezeIdentities, int squeezeDamage) {
			Center = center;
			Radius = radius;
			NextCenter = nextCenter;
			NextRadius = nextRadius;
			SqueezeIdentities = squeezeIdentities;
			SqueezeDamage = squeezeDamage;
		}

		[ProtoMember(1), JsonProperty("center")] public Position Center { get; private set; }
		[ProtoMember(2), JsonProperty("radius")] public float Radius { get; private set; }
		[ProtoMember(3), JsonProperty("next_center")] public Position NextCenter { get; private set; }
		[ProtoMember(4), JsonProperty("next_radius")] public float NextRadius { get; private set; }
		[ProtoMember(5), JsonProperty("squeeze_identities")] public List<byte> SqueezeIdentities { get; private set; }
		[ProtoMember(6), JsonProperty("squeeze_damage")] public int SqueezeDamage { get; private set; }
	}
}
