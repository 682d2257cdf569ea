/*
 * Request body that wraps player metadata under the single JSON key "player".
 */
using Newtonsoft.Json;

using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Players
{
	public class CreatePlayerDef : IJsonSerializable
	{
		[JsonProperty("player")]
		public PlayerMetaDataDef PlayerData { get; set; }
	}
}
