/*
 * Saves a match as an authorized JSON PUT and emits MachSaveDef. The given MatchSaveForward is
 * serialized with AsJsonString once, in the constructor, so later changes to that object do not
 * reach the body.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Players.Match;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Match
{
    [Path("/player/match/save")]
    [Emits(typeof(MachSaveDef))]
    public class PutMatchSaveRequest : PayloadAuthorizedRequest
    {
        public PutMatchSaveRequest(MatchSaveForward matchSave)
            : base(matchSave.AsJsonString())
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
