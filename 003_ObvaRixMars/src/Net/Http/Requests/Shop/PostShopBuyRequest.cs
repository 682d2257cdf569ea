/*
 * Buys a shop product with an authorized JSON POST to /shop/buy/{id}, emitting ShopBuyUpdatedDef.
 * It mirrors the offer purchase request, with a product id in place of the offer name.
 */
using System.Collections.Generic;
using System.Text;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Shop
{
    [Path("/shop/buy/{id}")]
    [Emits(typeof(ShopBuyUpdatedDef))]
    public class PostShopBuyRequest : PayloadAuthorizedRequest
    {
        private const string ShopProductIdKey = "id";

        private readonly string shopProductId;

        /// <summary>
        /// innerProjectId is used as the path id, and the receipt goes in the body encoded as
        /// UTF-8.
        /// </summary>
        public PostShopBuyRequest(string innerProjectId, BuyInAppItemDef inAppItem)
            : 
                base(Encoding.UTF8.GetBytes(inAppItem.Receipt))
        {
            shopProductId = innerProjectId;
        }
        
        /// <summary>
        /// Sends an empty byte array as the body and takes the path id from the product's Id.
        /// </summary>
        public PostShopBuyRequest(ShopProductDef shopProduct)
            : 
                base(new byte[0])
        {
            shopProductId = shopProduct.Id;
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
                // The key in ShopProductIdKey matches the {id} placeholder in the Path attribute.
                variables.Add(ShopProductIdKey, shopProductId);
                return variables;
            }
        }

        protected override string MimeType
        {
            get { return "application/json"; }
        }
    }
}
