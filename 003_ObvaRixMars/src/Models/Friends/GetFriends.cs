/*
 * Friend list payload read from the "players" key; its private constructor relies on Json's
 * AllowNonPublicDefaultConstructor setting.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
	public class GetFriends : IJsonSerializable
	{
		private GetFriends()
		{
		}

		[JsonProperty("players")]
		public PlayerMetaDataDef[] Friends { get; private set; }
	}
}
