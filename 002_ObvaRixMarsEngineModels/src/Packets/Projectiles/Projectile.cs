using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Projectiles {
	/// <summary>
	/// One shot of a buffer. ActorIdentity is the actor it is aimed at (0 for none); DiffAngle is
	/// its spread deviation.
	/// </summary>
	[ProtoContract]
	public class Projectile : ICompactSerializable, IJsonSerializable, ICloneable {
		/// <summary>
		/// Values for Type: a shot at an actor (the buffer's bullet type) and a shot that hits
		/// nobody and leaves only a trail.
		/// </summary>
		public const byte Melee = 1;
		public const byte Trail = 2;

		[UsedImplicitly]
		private Projectile() {
		}

		public Projectile(byte type, byte actorIdentity, float diffAngle) {
			Type = type;
			ActorIdentity = actorIdentity;
			DiffAngle = diffAngle;
		}

		[ProtoMember(1), JsonProperty("type")] public byte Type { get; private set; }
		[ProtoMember(2), JsonProperty("actor_identity")] public byte ActorIdentity { get; private set; }
		[ProtoMember(3), JsonProperty("diff_angle")] public float DiffAngle { get; private set; }

		public object Clone() {
			return new Projectile(Type, ActorIdentity, DiffAngle);
		}

		public override string ToString() {
			return $"Projectile(type: {Type} actor: {ActorIdentity} diffAngle: {DiffAngle})";
		}
	}
}
