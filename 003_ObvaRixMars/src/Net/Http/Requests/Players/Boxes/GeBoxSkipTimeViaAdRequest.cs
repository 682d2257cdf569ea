/*
 * Describes an authorized GET on /box/{idx}/skip/ad, filling idx from the box index string and
 * declaring OpenBoxDef, the same type GetOpenBoxRequest declares.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
    [Path("/box/{idx}/skip/ad"), Emits(typeof(OpenBoxDef))]
    public class GeBoxSkipTimeViaAdRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must be "idx", not "id", to match the placeholder in the Path attribute.
        /// </summary>
        const string BoxIdxKey = "idx";

        readonly string boxIdx;

        public GeBoxSkipTimeViaAdRequest(string boxIdx)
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
