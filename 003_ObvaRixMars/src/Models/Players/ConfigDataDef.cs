/*
 * Deserialization shape for {"config":{"data":…,"checksum":…}}. The private nested ConfigData
 * holds both values, and the outer class exposes them read-only as MetaSettings and Hash.
 */
using Newtonsoft.Json;

using ObvaRix.Mars.Models.Meta.RequestModels.Settings;

namespace ObvaRix.Mars.Models.Players
{
	public class ConfigDataDef : IJsonSerializable
	{
		public ConfigDataDef()
		{
		}

		[JsonProperty("config")]
		private ConfigData Config
		{
			get;
			set;
		}

		[JsonIgnore]
		public MetaSettingsDef MetaSettings
		{
			// Throws NullReferenceException if the JSON had no "config" object, because Config
			// then stays null.
			get { return Config.MetaSettings; }
		}

		[JsonIgnore]
		public string Hash
		{
			get { return Config.Hash; }
		}

		private class ConfigData
		{
			public ConfigData()
			{
			}

			[JsonProperty("data")]
			public MetaSettingsDef MetaSettings
			{
				get;
				private set;
			}

			[JsonProperty("checksum")]
			public string Hash
			{
				get;
				private set;
			}
		}
	}
}
