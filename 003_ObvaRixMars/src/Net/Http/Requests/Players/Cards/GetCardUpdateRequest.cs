/*
 * Describes an authorized GET on /player/card/{id}/upgrade, filling id from the given card id and
 * declaring CardUpgradeDef as the response type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Cards
{
    [Path("/player/card/{id}/upgrade"), Emits(typeof(CardUpgradeDef))]
    public class GetCardUpdateRequest : BaseAuthorizedRequest
    {
        /// <summary>
        /// Must match the {id} placeholder in the Path attribute.
        /// </summary>
        const string CardIdKey = "id";
        
        readonly string cardId;

        public GetCardUpdateRequest(string cardId)
        {
            this.cardId = cardId;
        }

        protected override string Method => "GET";

        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
        {
            {CardIdKey, cardId}
        };
    }
}
