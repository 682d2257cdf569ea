/*
 * Deserializes the "player" field that names the friend who was removed.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
    public class DeletedFriend : IJsonSerializable
    {
        [JsonProperty("player")]
        public PlayerMetaDataDef FriendRemoved;
    }
}
