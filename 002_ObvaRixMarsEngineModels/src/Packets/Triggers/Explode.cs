using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// An explosion of Identity's item at Position: the actors it hit and the damage each took.
	/// Render tells whether it is shown.
	/// </summary>
	[ProtoContract]
	public class Explode : ICompactSerializable, IJsonSerializable {
		[UsedImplicitly]
		private Explode() {
		}

		public Explode(byte identity, Position position, List<byte> targets, int damage, bool render) {
			Identity = identity;
			Position = position;
			Targets = targets;
			Damage = damage;
			Render = render;
		}

		[ProtoMember(1), JsonProperty("identity")] public byte Identity { get; private set; }
		[ProtoMember(2), JsonProperty("position")] public Position Position { get; private set; }
		[ProtoMember(3), JsonProperty("targets")] public List<byte> Targets { get; private set; }
		[ProtoMember(4), JsonProperty("damage")] public int Damage { get; private set; }
		[ProtoMember(5), JsonProperty("render")] public bool Render { get; private set; }
	}
}
