/*
 * The purchase adapter over the engine's billing package. It registers the catalog's products with
 * the store, turns store products into ProductInfo and answers each purchase through the callbacks
 * kept for its product until the store reports success or failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// Registers the catalog with the store on construction and waits for OnInitialized to hand it
    /// a controller. Lookups, loads and purchases answer at once with NotInitialized until the
    /// controller arrives. A purchase keeps its two callbacks under the product id. The store later
    /// calls ProcessPurchase or OnPurchaseFailed, which removes both callbacks and calls one of
    /// them.
    /// </summary>
    public class UnityPurchaseAdapter : IPurchaseAdapter, IStoreListener
    {
        /// <summary>
        /// The controller is null until the store calls OnInitialized. Each public method checks
        /// for null before it touches the controller.
        /// </summary>
        private IStoreController controller;

        /// <summary>
        /// Both maps hold at most one pair per product id, written together in Purchase and removed
        /// together when the store answers.
        /// </summary>
        private readonly Dictionary<string, Action<ProductInfo>> onSuccesses = new Dictionary<string, Action<ProductInfo>>();
        private readonly Dictionary<string, Action<ProductInfo, PurchaseManager.Error>> onFailures = new Dictionary<string, Action<ProductInfo, PurchaseManager.Error>>();

        public UnityPurchaseAdapter(IEnumerable<ProductInfo> catalog)
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var product in catalog)
            {
                // ProductInfo.ProductType lists the store's product types in the same order.
                builder.AddProduct(product.UnityProductId, (ProductType)product.Type);
            }
            // Initialization finishes later, so the adapter cannot serve products right after
            // construction.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
        }

        public ProductInfo GetProductInfo(string unityProductId)
        {
            // This returns null both before initialization and for an id the store does not know.
            // LoadProductInfo and Purchase separate the two cases by checking controller.
            var product = controller == null ? null : controller.products.WithID(unityProductId);
            return product == null ? null : ToProductInfo(product);
        }

        public void LoadProductInfo(string unityProductId, Action<ProductInfo> onSuccess, Action<ProductInfo, PurchaseManager.Error> onFailure)
        {
            var product = GetProductInfo(unityProductId);
            if (product == null)
            {
                onFailure(null, controller == null ? PurchaseManager.Error.NotInitialized : PurchaseManager.Error.ProductUnavailable);
                return;
            }
            onSuccess(product);
        }

        public void LoadProductsInfo(Action<ProductInfo[]> onSuccess, Action<PurchaseManager.Error> onFailure)
        {
            if (controller == null)
            {
                onFailure(PurchaseManager.Error.NotInitialized);
                return;
            }
            // The result covers every product the controller holds, in its order.
            onSuccess(controller.products.all.Select(ToProductInfo).ToArray());
        }

        public void Purchase(string unityProductId, Action<ProductInfo> onSuccess, Action<ProductInfo, PurchaseManager.Error> onFailure)
        {
            if (GetProductInfo(unityProductId) == null)
            {
                onFailure(null, controller == null ? PurchaseManager.Error.NotInitialized : PurchaseManager.Error.ProductUnavailable);
                return;
            }
            // A second Purchase for the same id, made before the store answers, replaces the first
            // pair, so only the newer callbacks run.
            onSuccesses[unityProductId] = onSuccess;
            onFailures[unityProductId] = onFailure;
            // The store gives no result here. The answer comes through ProcessPurchase or
            // OnPurchaseFailed.
            controller.InitiatePurchase(unityProductId);
        }

        /// <summary>
        /// The store restores earlier purchases itself when it starts, so their receipts are
        /// already on its products.
        /// </summary>
        public void RestorePurchases(Action onSuccess, Action<PurchaseManager.Error> onFailure)
        {
            if (controller == null)
            {
                onFailure(PurchaseManager.Error.NotInitialized);
                return;
            }
            onSuccess();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var id = e.purchasedProduct.definition.id;
            Action<ProductInfo> onSuccess;
            // A purchase with no pending callback, such as one the store delivers by itself, is
            // still completed, and no callback runs.
            if (onSuccesses.TryGetValue(id, out onSuccess))
            {
                onSuccesses.Remove(id);
                onFailures.Remove(id);
                onSuccess(ToProductInfo(e.purchasedProduct));
            }
            // Complete tells the store this purchase is finished, so it is not delivered again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            var id = product.definition.id;
            Action<ProductInfo, PurchaseManager.Error> onFailure;
            if (onFailures.TryGetValue(id, out onFailure))
            {
                // Both entries are cleared, so a later event for the same id finds nothing to
                // call.
                onSuccesses.Remove(id);
                onFailures.Remove(id);
                // PurchaseManager.Error names the store's failure reasons alike.
                onFailure(ToProductInfo(product), Enum.Parse<PurchaseManager.Error>(reason.ToString()));
            }
        }

        private static ProductInfo ToProductInfo(Product product)
        {
            var metadata = product.metadata;
            // The product type is cast back to ProductInfo.ProductType, which follows the store's
            // order.
            return new ProductInfo(product.definition.id, (ProductInfo.ProductType)product.definition.type,
                product.transactionID, product.receipt, metadata.localizedTitle, metadata.localizedDescription,
                metadata.isoCurrencyCode, metadata.localizedPrice, metadata.localizedPriceString);
        }
    }
}
