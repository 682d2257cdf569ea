using Newtonsoft.Json;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Accounts
{
    public enum AccountType
    {
        Anonymous,
        Facebook
    }

    /// <summary>
    /// The signed-in player: its id and the bearer token the server gave it. Kept in the player's
    /// prefs as JSON.
    /// </summary>
    public class Account : IJsonSerializable
    {
        [JsonConstructor]
        private Account()
        {
        }

        public Account(PlayerMetaDataDef player, string token)
        {
            Id = player.PlayerId;
            Token = token;
            AccountType = string.IsNullOrEmpty(player.FacebookId) ? AccountType.Anonymous : AccountType.Facebook;
        }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("token")]
        public string Token { get; private set; }

        [JsonProperty("type")]
        public AccountType AccountType { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Id, AccountType);
        }
    }
}
