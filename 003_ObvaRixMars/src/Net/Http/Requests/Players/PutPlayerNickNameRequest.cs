/*
 * Updates the player's nickname through an authorized JSON PUT. The PlayerNickNameDef is
 * serialized to a JSON string when the request is built, and the reply is read as
 * PlayerNickNameUpdatedDef.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
    [Path("/player/nickname")]
    [Emits(typeof(PlayerNickNameUpdatedDef))]
    public class PutPlayerNicknameRequest : PayloadAuthorizedRequest
    {
        public PutPlayerNicknameRequest (PlayerNickNameDef playerNickName) 
            : base(playerNickName.AsJsonString())
        {
        }

        protected override string Method
        {
            get { return "PUT"; }
        }

        protected override string MimeType
        {
            get { return "application/json"; }
        }
    }
}
