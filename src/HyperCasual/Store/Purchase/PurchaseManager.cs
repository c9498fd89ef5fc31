/*
 * The store's entry point for purchase buttons. Init creates the purchase adapter over the
 * catalog's products; lookups, price loads and purchases go through it. While a purchase is
 * pending every registered button is disabled, and they are enabled again when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Store.Purchase
{
    public class PurchaseManager : SettingsObject<PurchaseManager>, IInitializable
    {
        public enum Error
        {
            NotInitialized,
            ProductUnavailable,
            PaymentDeclined
        }

        [SerializeField]
        private List<ProductInfo> catalog = new List<ProductInfo>();

        [NonSerialized]
        private IPurchaseAdapter adapter;

        [NonSerialized]
        private List<IPurchaseButton> buttons = new List<IPurchaseButton>();

        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
            adapter = new UnityPurchaseAdapter(catalog);
        }

        public ProductInfo GetProductInfo(string unityProductId)
        {
            return adapter.GetProductInfo(unityProductId);
        }

        /// <summary>
        /// True when the store holds a receipt for the product.
        /// </summary>
        public bool HasProduct(string unityProductId)
        {
            var product = GetProductInfo(unityProductId);
            return product != null && !string.IsNullOrEmpty(product.Receipt);
        }

        public void LoadProductInfo(string unityProductId, Action<ProductInfo> onSuccess, Action<ProductInfo, Error> onFailure)
        {
            adapter.LoadProductInfo(unityProductId, onSuccess, onFailure);
        }

        public void Purchase(string unityProductId, Action<ProductInfo> onSuccess, Action<ProductInfo, Error> onFailure)
        {
            EnableButtons(false);
            adapter.Purchase(unityProductId, p =>
            {
                EnableButtons(true);
                onSuccess(p);
            }, (p, error) =>
            {
                EnableButtons(true);
                onFailure(p, error);
            });
        }

        public void AddButton(IPurchaseButton button)
        {
            buttons.Add(button);
        }

        public void RemoveButton(IPurchaseButton button)
        {
            buttons.Remove(button);
        }

        private void EnableButtons(bool enable)
        {
            foreach (var button in buttons.ToArray())
            {
                button.EnableButton(enable);
            }
        }
    }
}
