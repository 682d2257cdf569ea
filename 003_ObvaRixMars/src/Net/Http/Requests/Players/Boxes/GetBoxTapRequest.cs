/*
 * Describes an authorized GET on /box/{idx}/tap, filling idx from the box index string and
 * declaring BoxTapDef as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
    [Path("/box/{idx}/tap"), Emits(typeof(BoxTapDef))]
    public class GetBoxTapRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must be "idx", not "id", to match the placeholder in the Path attribute.
        /// </summary>
        const string BoxIdxKey = "idx";
        
        readonly string boxIdx;

        public GetBoxTapRequest(string boxIdx)
        {
            this.boxIdx = boxIdx;
        }

        protected override string Method => "GET";

        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {BoxIdxKey, boxIdx}
        };
    }
}
