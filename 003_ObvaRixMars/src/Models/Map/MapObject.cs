/*
 * Protobuf and JSON contracts for a placed map object: a numeric id, a prefab name, a buffer size
 * and a list of child transforms, each with a position, rotation and scale.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models;

namespace ObvaRix.Mars.Models.Map
{
	/// <summary>
	/// Engine.Models is spelled out because an IJsonSerializable in the enclosing namespace would
	/// be found before the using directive.
	/// </summary>
	[ProtoContract]
	public class CompactMapObject : ICompactSerializable, Engine.Models.IJsonSerializable
	{
		/// <summary>
		/// Parameterless constructor for the serializer, which UsedImplicitly marks as used.
		/// </summary>
		[UsedImplicitly]
		private CompactMapObject()
		{
		}

		public CompactMapObject(int id, string prefabName, int bufferSize, List<CompactMapObjectChild> children)
		{
			Id = id;
			PrefabName = prefabName;
			BufferSize = bufferSize;
			// Stores the given list reference as it is.
			Children = children;
		}

		/// <summary>
		/// ProtoMember numbers are the wire tags, so renumbering them breaks reading data written
		/// with the old tags.
		/// </summary>
		[ProtoMember(1)]
		public int Id { get; private set; }

		[ProtoMember(2)]
		public string PrefabName { get; private set; }

		[ProtoMember(3)]
		public int BufferSize { get; private set; }

		[ProtoMember(4)]
		public List<CompactMapObjectChild> Children { get; private set; }
	}

	[ProtoContract]
	public class CompactMapObjectChild : ICompactSerializable, Engine.Models.IJsonSerializable
	{
		[UsedImplicitly]
		private CompactMapObjectChild()
		{
		}

		public CompactMapObjectChild(Engine.Models.Packets.Position position,
			Engine.Models.Packets.Rotation rotation, Engine.Models.Packets.Scale scale)
		{
			Position = position;
			Rotation = rotation;
			Scale = scale;
		}

		[ProtoMember(1)]
		public Engine.Models.Packets.Position Position { get; private set; }

		[ProtoMember(2)]
		public Engine.Models.Packets.Rotation Rotation { get; private set; }

		[ProtoMember(3)]
		public Engine.Models.Packets.Scale Scale { get; private set; }
	}
}
