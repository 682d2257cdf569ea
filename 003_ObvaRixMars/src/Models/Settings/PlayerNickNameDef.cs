/*
 * Request body carrying a nickname under the "nickname" key.
 */
using ObvaRix.Mars.Models.Meta;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Settings
{
	public class PlayerNickNameDef : IJsonSerializable
	{
		public PlayerNickNameDef()
		{
		}

		[JsonProperty("nickname")]
		public string Nickname { get; set; }
	}
}
