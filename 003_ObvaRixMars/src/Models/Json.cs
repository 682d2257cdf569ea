/*
 * Extension helpers that turn IJsonSerializable models into UTF-8 JSON bytes or strings and back,
 * all through one shared settings object.
 */
using System.Text;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models
{
	public static class Json
	{
		/// <summary>
		/// Null members are left out on write, deserialized objects and collections replace
		/// existing ones, and private parameterless constructors, like those in the model classes,
		/// can be used.
		/// </summary>
		private static readonly JsonSerializerSettings DefaultSettings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		};

		public static byte[] AsJson<T>([NotNull] this T value) where T : IJsonSerializable
		{
			var json = JsonConvert.SerializeObject(value, DefaultSettings);
			return Encoding.UTF8.GetBytes(json);
		}

		public static string AsJsonString<T>([NotNull] this T value) where T : IJsonSerializable
		{
			return Encoding.UTF8.GetString(AsJson(value));
		}

		/// <summary>
		/// Accepts any object, not just IJsonSerializable, and lets the caller choose indented
		/// output.
		/// </summary>
		public static string AsJsonStringUnsafe([NotNull] this object value, Formatting formatting = Formatting.None) =>
			JsonConvert.SerializeObject(value, formatting, DefaultSettings);

		public static T FromJson<T>(byte[] value) where T : IJsonSerializable
		{
			var str = Encoding.UTF8.GetString(value);
			return JsonConvert.DeserializeObject<T>(str, DefaultSettings);
		}

		public static T FromJson<T>(string jsonString) where T : IJsonSerializable
		{
			return JsonConvert.DeserializeObject<T>(jsonString, DefaultSettings);
		}
	}
}
