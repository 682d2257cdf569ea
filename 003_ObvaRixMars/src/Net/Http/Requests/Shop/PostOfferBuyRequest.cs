/*
 * Buys an offer with an authorized JSON POST, naming the offer in the path and emitting
 * ShopBuyUpdatedDef.
 */
using System.Collections.Generic;
using System.Text;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Shop
{
    [Path("/offer/{name}")]
    [Emits(typeof(ShopBuyUpdatedDef))]
    public class PostOfferBuyRequest : PayloadAuthorizedRequest
    {
        private const string AcnionNameKey = "name";

        private readonly string actionName;

        /// <summary>
        /// The in-app purchase receipt string becomes the body as UTF-8 bytes, while offerName
        /// fills the path.
        /// </summary>
        public PostOfferBuyRequest(string offerName, BuyInAppItemDef inAppItem)
            :
                base(Encoding.UTF8.GetBytes(inAppItem.Receipt))
        {
            actionName = offerName;
        }

        /// <summary>
        /// With no receipt the body is an empty byte array rather than null, and the offer's Name
        /// fills the path.
        /// </summary>
        public PostOfferBuyRequest(OfferDef offer)
            :
                base(new byte[0])
        {
            actionName = offer.Name;
        }

        protected override string Method
        {
            get { return "POST"; }
        }

        protected override Dictionary<string, string> PathVariables
        {
            get
            {
                var variables = new Dictionary<string, string>();
                // The key in AcnionNameKey matches the {name} placeholder in the Path attribute.
                variables.Add(AcnionNameKey, actionName);
                return variables;
            }
        }

        protected override string MimeType
        {
            get { return "application/json"; }
        }
    }
}
