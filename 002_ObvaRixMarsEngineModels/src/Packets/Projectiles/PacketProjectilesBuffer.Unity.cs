using System;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Utils;
using Debug = UnityEngine.Debug;

namespace ObvaRix.Mars.Engine.Models.Packets.Projectiles {
	/// <summary>
	/// Wire tags and JSON keys are shared with peers; renumbering a ProtoMember breaks decoding of
	/// existing data.
	/// </summary>
	[ProtoContract]
	public class ProjectilesBuffer : ICompactSerializable, IJsonSerializable, ICloneable {
		private const byte BulletType = 1;

		public ProjectilesBuffer(Projectile[] projectiles) {
			Projectiles = projectiles;
		}

		/// <summary>
		/// Used only by the serializers, which fill Projectiles through the private setter.
		/// </summary>
		[UsedImplicitly]
		private ProjectilesBuffer() {
		}

		[ProtoMember(1), JsonProperty("projectiles")] public Projectile[] Projectiles { get; private set; }

		/// <summary>
		/// Проекций нету или пустые
		/// </summary>
		public bool IsEmpty() {
			return Projectiles.IsNullOrEmpty();
		}

		/// <summary>
		/// Есть ли хоть один снаряд с отклонением (иначе без деликата пропускаем луч для скорости)
		/// </summary>
		public bool HasAngles() {
			// False when empty; a single projectile with a nonzero DiffAngle is enough.
			return !IsEmpty() && Projectiles.Any(p => p.DiffAngle != 0);
		}

		/// <summary>
		/// Кто пустил патроны первый? :)
		/// </summary>
		public byte FirstActor() {
			if (IsEmpty()) return 0;
			// Bullets (type 1) win. For types [2,1,1] the second entry's actor is returned. With
			// no bullet, the first projectile's actor is returned.
			return Projectiles.Any(p => p.Type == BulletType) ? Projectiles.First(p => p.Type == BulletType).ActorIdentity : Projectiles.First().ActorIdentity;
		}

		/// <summary>
		/// Specific print
		/// </summary>
		public override string ToString() {
			if (!Projectiles.IsNullOrEmpty()) {
				string[] texts = Projectiles.Select(p => p.ToString()).ToArray();
				return $"Projectiles({string.Join(", ", texts)})";
			}
			
			return "Projectiles(Empty)";
		}
		
		/// <summary>
		/// Deep clone: even projectiles
		/// </summary>
		public object Clone() {
			// Each projectile is cloned too, so the copy shares no Projectile with the source.
			var projectiles = new System.Collections.Generic.List<Projectile>(Projectiles ?? new Projectile[0]).ConvertAll(p => (Projectile) p.Clone());
			return new ProjectilesBuffer(projectiles.ToArray());
		}
	}
}
