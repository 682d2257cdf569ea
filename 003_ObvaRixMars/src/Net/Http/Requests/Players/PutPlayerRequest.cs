/*
 * Saves player data through an authorized JSON PUT to /player. The given PlayerSaveDef is
 * serialized at construction time, and the reply is read as PlayerSavedDef.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
    [Path("/player")]
    [Emits(typeof(PlayerSavedDef))]
    public class PutPlayerRequest : PayloadAuthorizedRequest
    {
        public PutPlayerRequest (PlayerSaveDef playerPreferencess) 
            : base(playerPreferencess.AsJsonString())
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
