/*
 * Contract for loading product data, buying, and restoring purchases, with results delivered
 * through callbacks rather than return values. Failures deliver a PurchaseManager.Error, and
 * per-product failures also hand back the ProductInfo involved.
 */
using System;

namespace HyperCasual.Store.Purchase
{
    public interface IPurchaseAdapter
    {
        ProductInfo GetProductInfo ( string unityProductId );

        void LoadProductInfo ( string unityProductId,
            Action<ProductInfo> onSuccess, Action<ProductInfo, PurchaseManager.Error> onFailure );

        void LoadProductsInfo ( Action<ProductInfo[]> onSuccess, Action<PurchaseManager.Error> onFailure );

        void Purchase ( string unityProductId,
            Action<ProductInfo> onSuccess, Action<ProductInfo, PurchaseManager.Error> onFailure );

        void RestorePurchases ( Action onSuccess, Action<PurchaseManager.Error> onFailure );
    }
}
