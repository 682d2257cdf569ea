using System;
using System.Linq;
using UniRx;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Shop;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings.Shop
{
    /// <summary>
    /// Loads the shop's products and offers into ShopData, and loads them again when the first
    /// offer or action runs out.
    /// </summary>
    public class ShopManager
    {
        private static ShopManager instance;

        private readonly ShopData shopData = new ShopData();

        private IDisposable loading;
        private IDisposable updating;

        private ShopManager()
        {
        }

        public static ShopManager Instance
        {
            get { return instance ?? (instance = new ShopManager()); }
        }

        public ShopData ShopData
        {
            get { return shopData; }
        }

        public void Init()
        {
            StopUpdating();
            loading = Executor.Execute<ShopItemsDef>(new GetShopItemsRequest(), false)
                .Do(reply => shopData.Items = ToShopElements(reply.Items))
                .SelectMany(_ => Executor.Execute<OffersDef>(new GetOffersRequest(), false))
                .Subscribe(reply =>
                {
                    shopData.Offers = reply.Offers;
                    UpdateWhenExpired(reply.Offers);
                }, WxLogger.Err);
        }

        /// <summary>
        /// Buys a product: one priced in real money is paid in the store first and its receipt
        /// goes to the server.
        /// </summary>
        public void BuyItem(ShopProductDef product)
        {
            var buying = product.Currency == Currency.Real
                ? Store.Purchase(product.Id)
                    .SelectMany(inApp => Executor.Execute<ShopBuyUpdatedDef>(new PostShopBuyRequest(product.Id, inApp)))
                : Executor.Execute<ShopBuyUpdatedDef>(new PostShopBuyRequest(product));
            buying.Subscribe(reply => MetaManager.Instance.MetaData.UpdateValue(reply, product), WxLogger.Err);
        }

        /// <summary>
        /// Buys an offer, through the store when it is priced in real money, then loads the offers
        /// again.
        /// </summary>
        public void BuyItem(OfferDef offer)
        {
            var buying = offer.Currency == Currency.Real
                ? Store.Purchase(offer.Action != null ? offer.Action.Name : offer.Name)
                    .SelectMany(inApp => Executor.Execute<ShopBuyUpdatedDef>(new PostOfferBuyRequest(offer.Name, inApp)))
                : Executor.Execute<ShopBuyUpdatedDef>(new PostOfferBuyRequest(offer));
            buying.Subscribe(reply =>
            {
                MetaManager.Instance.MetaData.UpdateValue(reply, offer);
                Init();
            }, WxLogger.Err);
        }

        public void StopUpdating()
        {
            loading.DisposeSafe();
            updating.DisposeSafe();
            loading = null;
            updating = null;
        }

        /// <summary>
        /// One tile a product; within a product type the cheapest is level 1.
        /// </summary>
        private static ShopElementIdentificator[] ToShopElements(ShopProductDef[] products)
        {
            return (products ?? new ShopProductDef[0])
                .GroupBy(x => x.Type)
                .SelectMany(type => type.OrderBy(x => x.Cost)
                    .Select((product, index) => new ShopElementIdentificator(product, type.Key, index + 1)))
                .ToArray();
        }

        private void UpdateWhenExpired(OfferDef[] offers)
        {
            var timesLeft = (offers ?? new OfferDef[0])
                .SelectMany(x => new[] {x.TimeLeft, x.Action != null ? x.Action.TimeLeft : null})
                .Where(x => x.HasValue && x.Value > 0)
                .Select(x => x.Value)
                .ToArray();
            if (timesLeft.Length > 0)
            {
                updating = Observable.Timer(TimeSpan.FromMilliseconds(timesLeft.Min())).Subscribe(_ => Init());
            }
        }
    }
}
