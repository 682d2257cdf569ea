using System.IO;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models
{
    public static class SerializableExtensions
    {
        /// <summary>
        /// The settings every model reader needs: private constructors and setters are filled,
        /// collections are replaced rather than merged, nulls are left out on write.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        /// <summary>
        /// Serializes by the runtime type, so a packet passed as ICompactSerializable keeps its
        /// own contract.
        /// </summary>
        public static byte[] AsCompact(this ICompactSerializable value)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T FromCompact<T>(this byte[] bytes) where T : ICompactSerializable
        {
            using (var stream = new MemoryStream(bytes))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }

        public static T FromJson<T>(this string json) where T : IJsonSerializable
        {
            return JsonConvert.DeserializeObject<T>(json, JsonSettings);
        }
    }
}
