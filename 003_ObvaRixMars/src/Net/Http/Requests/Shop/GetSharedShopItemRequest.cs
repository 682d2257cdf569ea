/*
 * Holds two parameterless authorized GETs: one lists offers as OffersDef, the other lists shop
 * items as ShopItemsDef. Each only fixes its path, emitted type and method.
 */
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Shop
{
    [Path("/offer")]
    [Emits(typeof(OffersDef))]
    public class GetOffersRequest : BaseAuthorizedRequest
    {

        public GetOffersRequest()
        {
        }

        protected override string Method
        {
            get { return "GET"; }
        }
    }

    [Path("/shop/items")]
    [Emits(typeof(ShopItemsDef))]
    public class GetShopItemsRequest : BaseAuthorizedRequest
    {

        public GetShopItemsRequest()
        {
        }

        protected override string Method
        {
            get { return "GET"; }
        }
    }
}
