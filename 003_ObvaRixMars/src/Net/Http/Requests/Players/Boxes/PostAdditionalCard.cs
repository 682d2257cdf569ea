/*
 * Posts a LootDef, serialized to JSON at construction, to /box/ad and adds the box type as the
 * boxType query parameter, declaring AdditionalCardDef as the response.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
    [Path("/box/ad"), Emits(typeof(AdditionalCardDef))]
    public class PostAdditionalCard : PayloadAuthorizedRequest
    {
        const string BoxTypeKey = "boxType";

        readonly string boxType;
        
        protected override string Method => "POST";

        public PostAdditionalCard(BoxType boxType, LootDef loot) : base(Json.AsJsonString(loot))
        {
            // The box type is converted to its key string once, here, rather than on each query
            // build.
            this.boxType = boxType.GetKeyString();
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                // Extends whatever query the base supplies, or starts an empty one sized for one
                // entry when the base returns null. If the base query already holds a boxType key,
                // Add throws ArgumentException.
                var query = base.QueryVariables ?? new Dictionary<string, string>(1);

                query.Add(BoxTypeKey, boxType);

                return query;
            }
        }
    }
}
