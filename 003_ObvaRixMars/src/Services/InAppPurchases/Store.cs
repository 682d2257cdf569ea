using System;
using UniRx;
using UnityEngine.Purchasing;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Services.InAppPurchases
{
    /// <summary>
    /// In-app purchases through the platform's store.
    /// </summary>
    public static class Store
    {
        /// <summary>
        /// The store's localised price of a product, or null when the store has none; callers then
        /// keep the configured price.
        /// </summary>
        public static IObservable<string> GetProductPrice(string productId)
        {
            return Observable.Return(new Product(productId).metadata.localizedPriceString);
        }

        /// <summary>
        /// Buys a product and emits its receipt; a refused payment ends with an error.
        /// </summary>
        public static IObservable<BuyInAppItemDef> Purchase(string productId)
        {
            return Observable.Create<BuyInAppItemDef>(observer =>
            {
                var product = new Product(productId);
                var controller = StoreController.Instance;
                Action<Product> purchased = null;
                Action<Product, PurchaseFailureReason> failed = null;
                Action detach = () =>
                {
                    controller.Purchased -= purchased;
                    controller.PurchaseFailed -= failed;
                };
                purchased = paid =>
                {
                    if (paid != product)
                    {
                        return;
                    }
                    detach();
                    observer.OnNext(new BuyInAppItemDef(paid.receipt, paid));
                    observer.OnCompleted();
                };
                failed = (refused, reason) =>
                {
                    if (refused != product)
                    {
                        return;
                    }
                    detach();
                    observer.OnError(new InvalidOperationException("Purchase of " + productId + " failed: " + reason));
                };
                controller.Purchased += purchased;
                controller.PurchaseFailed += failed;
                controller.InitiatePurchase(product);
                return Disposable.Create(detach);
            });
        }
    }
}
