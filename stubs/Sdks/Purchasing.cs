// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: every purchase answers unpaid (fails with
// PaymentDeclined); only a test's own call, StoreController.Instance.PaymentsAccepted = true, makes it pay.
using System;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString
        {
            get { return null; }
        }
    }

    public class Product
    {
        public Product(string id)
        {
            definition = new ProductDefinition(id);
        }

        public ProductDefinition definition { get; private set; }

        /// <summary>The store's data of the product; the stand-in store has no localised prices.</summary>
        public ProductMetadata metadata { get; } = new ProductMetadata();

        /// <summary>Set once the product is paid.</summary>
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return receipt != null; }
        }
    }

    public class StoreController
    {
        private static readonly StoreController instance = new StoreController();

        public static StoreController Instance
        {
            get { return instance; }
        }

        /// <summary>False: nothing is paid. Only a test sets it.</summary>
        public bool PaymentsAccepted { get; set; }

        public event Action<Product> Purchased;

        public event Action<Product, PurchaseFailureReason> PurchaseFailed;

        public void InitiatePurchase(Product product)
        {
            if (!PaymentsAccepted)
            {
                PurchaseFailed?.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            product.receipt = Guid.NewGuid().ToString("N");
            Purchased?.Invoke(product);
        }
    }
}
