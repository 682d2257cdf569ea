/*
 * Describes an authorized POST that buys one skin: the skin's Name fills the {name} segment of the
 * path, and BuySkinDef is declared as the response.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Customization
{
    [Path("skin/buy/{name}"), Emits(typeof(BuySkinDef))]
    public class PostBuySkinRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must equal the {name} placeholder in the Path attribute.
        /// </summary>
        const string SkinNameKey = "name";

        readonly string skinName;

        public PostBuySkinRequest(SkinDef skin)
        {
            // Name is read once here, so later changes to the SkinDef do not alter this request.
            skinName = skin.Name;
        }

        protected override string Method => "POST";

        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {SkinNameKey, skinName}
        };
    }
}
