// Stand-in for Unity IAP (UnityEngine.Purchasing): the store behind UnityPurchasing; every purchase is declined unless a test approves it.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The stand-in's store (not an IAP API). No payment can be made here, so InitiatePurchase
    /// answers OnPurchaseFailed with PaymentDeclined. Only a test may set ApproveNextPurchase,
    /// which lets the next purchase through with a test receipt.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>
        /// Test hook: when set, the next InitiatePurchase succeeds (once) and clears it.
        /// </summary>
        public static bool ApproveNextPurchase;

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable),
                    new ProductMetadata(string.Empty, productId, string.Empty, "USD", 0m)) { availableToPurchase = false },
                    PurchaseFailureReason.ProductUnavailable);
                return;
            }
            InitiatePurchase(product);
        }

        public void InitiatePurchase(Product product)
        {
            if (!ApproveNextPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            ApproveNextPurchase = false;
            product.transactionID = Guid.NewGuid().ToString("N");
            var payload = "{\"json\":\"{\\\"orderId\\\":\\\"" + product.transactionID + "\\\",\\\"productId\\\":\\\"" +
                          product.definition.storeSpecificId + "\\\"}\",\"signature\":\"\"}";
            product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                Store = "StandInStore",
                TransactionID = product.transactionID,
                Payload = payload
            });
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public void ConfirmPendingPurchase(Product product)
        {
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        /// <summary>
        /// Nothing was ever bought here, so there is nothing to restore.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback?.Invoke(true);
        }
    }
}
