/*
 * A store button that shows a product's localized title, description and price and moves the
 * product through a purchase state machine. The button is clickable only when two flags are both
 * true: one set by the state, where only Unpurchased allows clicks, and one set from outside
 * through EnableButton. Start wires the click to PurchaseManager.Purchase, refreshes the state
 * from the catalog and registers the button with the manager, and OnDestroy unregisters it. Every
 * state change first updates clickability and then fires onChangeButtonState.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HyperCasual.Attributes;

namespace HyperCasual.Store.Purchase
{
    [RequireComponent(typeof(Button))]
    public class PurchaseButton : MonoBehaviour, IPurchaseButton
    {
        [System.Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<ProductInfo> { }

        [System.Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<ProductInfo, PurchaseManager.Error> { }

        public enum ButtonState { 
            Initializing, // 初期化中 / 価格未取得 
            Unpurchased, // 未購入
            Processing, // 購入処理中
            Purchased, // 購入済み
            Error // エラー発生中 / 購入不可
        }

        [System.Serializable]
        public class OnChangeButtonState : UnityEvent<ButtonState> { }

        [SerializeField, HideInInspector]
        protected string unityProductId;
        
        [SerializeField, Disable]
        private ButtonState state = ButtonState.Initializing;

        [Header("UI (Optional)"), Tooltip("[Optional] Displays the localized title from the app store")]
        [SerializeField]
        protected Text titleLabel;

        [Tooltip("[Optional] Displays the localized description from the app store")]
        [SerializeField]
        protected Text descriptionLabel;

        [Tooltip("[Optional] Displays the localized price from the app store")]
        [SerializeField]
        protected Text priceLabel;

        [Tooltip("Event fired after a failed purchase of this product")]
        [SerializeField]
        public OnChangeButtonState onChangeButtonState = new OnChangeButtonState();

        [Tooltip("Event fired after a successful purchase of this product")]
        [SerializeField]
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        [Tooltip("Event fired after a failed purchase of this product")]
        [SerializeField]
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        /// <summary>
        /// Both flags must be true for the button to be interactable. For example, an Unpurchased
        /// button stays disabled after EnableButton(false).
        /// </summary>
        protected bool isAvailableByManager = true;
        protected bool isAvailableByState = false;
        
        public string UnityProductId
        {
            get { return unityProductId; }
        }

        public ButtonState State
        {
            get { return state; }
        }

        Button _button;

        protected Button button
        {
            get
            {
                // Looked up on first use and then cached. RequireComponent ensures the Button
                // exists.
                if (_button == null)
                    _button = GetComponent<Button>();

                return _button;
            }

        }

        void Start()
        {
            button.onClick.AddListener(() =>
            {
                // Processing makes the button non-interactable, so further clicks are ignored
                // while the purchase is pending.
                SetState(ButtonState.Processing);

                PurchaseManager.Instance.Purchase(unityProductId, (p) =>
                {
                    // Consumables can be bought again, so they return to Unpurchased, while other
                    // types stay Purchased.
                    if(p.Type == ProductInfo.ProductType.Consumable)
                    {
                        SetState(ButtonState.Unpurchased);
                    }
                    else
                    {
                        SetState(ButtonState.Purchased);
                    }
                    
                    onPurchaseComplete.Invoke(p);

                }, (p, err) =>
                {
                    // A failed purchase returns the button to Unpurchased so the player can retry.
                    SetState(ButtonState.Unpurchased);
                    onPurchaseFailed.Invoke(p, err);
                });
            });
    
            UpdateButton();

            PurchaseManager.Instance.AddButton(this);
        }

        private void OnDestroy()
        {
            PurchaseManager.Instance.RemoveButton(this);
        }

        /// <summary>
        /// Updates the state of the button, usually after a purchase has succesfully completed.
        /// </summary>
        public void UpdateButton()
        {
            // A missing id, or a product absent from the catalog, leaves the button in Error, and
            // Error is never interactable.
            if (string.IsNullOrEmpty(unityProductId))
            {
                Debug.LogError("UnityProductId is empty.");
                SetState(ButtonState.Error);
                return;
            }

            var productInfo = PurchaseManager.Instance.GetProductInfo(unityProductId);
            if (productInfo == null)
            {
                Debug.LogErrorFormat("Catalog has no item with id: {0}", unityProductId);
                SetState(ButtonState.Error);
                return;
            }

            // Only non-consumables count as owned. A consumable always goes through the price load
            // and ends up Unpurchased.
            var purchased = productInfo.Type != ProductInfo.ProductType.Consumable
                && PurchaseManager.Instance.HasProduct(unityProductId);
            
            // 非消費アイテムを所持していたら購入済みにする
            if (purchased)
                SetState(ButtonState.Purchased);
            else
                SetState(ButtonState.Initializing);

            // Update price from catalog info
            PurchaseManager.Instance.LoadProductInfo(unityProductId, (p) =>
            {
                // On success the labels get the store values, and an unowned product becomes
                // clickable, while an owned one keeps Purchased.
                UpdateUI(p);

                // 非消費アイテムを所持していなかったら未購入
                if (!purchased)
                    SetState(ButtonState.Unpurchased);

            }, (p, err) =>
            {
                // A failed load sets Error even for an owned product that was already marked
                // Purchased.
                SetState(ButtonState.Error);
            });
        }

        /// <summary>
        /// プロダクトの購入可否状態をセットする
        /// 購入時はトリガーをtrueに
        /// </summary>
        public void EnableButton(bool enable)
        {
            // Sets the manager-side flag. Because it combines with the state flag, enabling does
            // not make a Processing, Purchased or Error button clickable.
            isAvailableByManager = enable;
            UpdateAvailable();
        }

        protected void SetState(ButtonState state)
        {
            this.state = state;

            if (state == ButtonState.Unpurchased)
            {
                isAvailableByState = true;
            }
            else
            {
                isAvailableByState = false;
            }
            
            UpdateAvailable();

            onChangeButtonState.Invoke(state);
        }

        protected void UpdateAvailable()
        {
            button.interactable = isAvailableByState && isAvailableByManager;
        }

        protected void UpdateUI(ProductInfo product)
        {
            // Each label is optional, and unassigned labels are skipped.
            if (titleLabel)
                titleLabel.text = product.LocalizedTitle;

            if (descriptionLabel)
                descriptionLabel.text = product.LocalizedDescription;

            if (priceLabel)
                priceLabel.text = product.LocalizedPriceString;
        }
    }
}
