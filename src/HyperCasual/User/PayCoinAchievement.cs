/*
 * An achievement bought with the virtual coin named by paramName, at a price of Value. It never
 * completes from statistics and is unlocked only by a purchase through AchievementManager.
 */
using UnityEngine;

namespace HyperCasual.User
{
    public class PayCoinAchievement : AchievementBase
    {
        [SerializeField]
        private string itemName;

        [System.NonSerialized]
        private UserDataManager.VirtualCoin _targetCoin;

        public string ItemName
        {
            get { return itemName; }
        }

        public UserDataManager.VirtualCoin TargetCoin
        {
            get
            {
                // The coin is cached and fetched again when missing or when its key is empty.
                if (_targetCoin == null || string.IsNullOrEmpty(_targetCoin.Key))
                {
                    _targetCoin = UserDataManager.Instance.GetVirtualCoin(paramName);
                }
                return _targetCoin;
            }
        }

        public override string GetDescription()
        {
            return Value.ToString();
        }

        public override string GetKey(bool refresh)
        {
            // Ignores refresh and rebuilds the key on each call. Item "Hat", coin "Gem" and price
            // 500 give "ShopItem_Hat_Gem_500".
            return string.Format("ShopItem_{0}_{1}_{2}", itemName, paramName, value);
        }

        public override float GetRatio()
        {
            // Progress is the held coins over the price; for example, 250 of 500 gives 0.5.
            return isUnlocked ? 1f : TargetCoin.Current * 1f / value;
        }

        public override string GetRatioText()
        {
            return string.Format("{0}/{1}", TargetCoin.Current, value);
        }

        public override bool IsCompleted(int value, string key)
        {
            return false;
        }
    }

}
