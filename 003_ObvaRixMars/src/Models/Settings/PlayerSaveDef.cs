/*
 * Save request carrying the nickname, four skin identifiers under camelCase keys, and the nested
 * preferences under "settings", whose JsonIgnore wrappers are not serialized.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Settings
{
	public class PlayerSaveDef : IJsonSerializable
	{
		[JsonProperty("nickname")]
		public string Nickname { get; set; }

		[JsonProperty("bodySkin")]
		public string BodySkin { get; set; }

		[JsonProperty("headSkin")]
		public string HeadSkin { get; set; }

		[JsonProperty("legsSkin")]
		public string LegsSkin { get; set; }

		[JsonProperty("spraySkin")]
		public string SpraySkin { get; set; }

		[JsonProperty("settings")]
		public PlayerPreferencesDef Settings { get; set; }
	}
}
