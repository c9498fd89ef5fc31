/*
 * Keeps the list of achievement assets in step with an encrypted PlayerPrefs record of unlocked
 * keys. Init loads the record, locks every asset, re-unlocks those whose key was saved and then
 * checks current statistics. The check methods gather locked Achievement instances whose counters
 * now meet their targets, record their keys, unlock them, raise OnAchievementUnlocked and save.
 * Coin-priced items are unlocked only through TryPurchaseAchievement, which spends the coin first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HyperCasual.User
{
    public class AchievementManager : SettingsObject<AchievementManager>, IInitializable
    {
        public delegate void AchievementEventHandler(List<Achievement> unlocked);
        public event AchievementEventHandler OnAchievementUnlocked;

        [SerializeField]
        private List<AchievementBase> achievements = new List<AchievementBase>();

        [NonSerialized]
        private AchievementData data;

        private const string AchievementDataKey = "AchievementDataKey";

        public void Init()
        {
            // Repeated calls, such as the one SkinManager makes during its own Init, do nothing
            // after the first.
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
            LoadData();
            CheckAllAchievements();
        }

        public void CheckAllAchievements()
        {
            CheckLoginAchievements();
            CheckGameAchievements();
        }

        public void CheckLoginAchievements()
        {
            var user = UserDataManager.Instance;
            List<Achievement> completed = new List<Achievement>();
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalLoginDays, user.GetTotalLoginDays()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.ContinuousLoginDays, user.GetContinuousLoginDays()));
            UnlockAchievement(completed);
        }

        public void CheckGameAchievements()
        {
            var user = UserDataManager.Instance;
            List<Achievement> completed = new List<Achievement>();

            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalGames, user.GetTotalGames()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.BestScore, user.GetBestScore()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalScore, user.GetTotalScore()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalContinueTimes, user.GetTotalContinues()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TournamentTimes, user.getTournamentTimes()));

            // Each extension parameter is checked twice, for total and best, with its own name as
            // key. Only achievements whose paramName matches that parameter can complete.
            foreach (var kvp in UserDataManager.Instance.AllExtensionValues)
            {
                var key = kvp.Key;
                var value = kvp.Value;
                completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalExtensionParam, value.Total, key));
                completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.BestExtensionParam, value.Best, key));
            }

            UnlockAchievement(completed);
        }

        private List<Achievement> FindCompletedAchievements(Achievement.AchievementType type, int value, string key = "")
        {
            // Only the Achievement subclass is considered, and already unlocked entries are
            // skipped, so each key is added to the saved list once.
            return achievements.OfType<Achievement>()
                .Where(a => a != null && !a.IsUnlocked && a.Type == type && a.IsCompleted(value, key))
                .ToList();
        }

        private void UnlockAchievement(List<Achievement> completed)
        {
            // Keys are read before Unlock; afterwards GetKey(true) rebuilds each cached key from
            // the current fields.
            data.UnlockedAchievementKeys.AddRange(completed.Select(a => a.GetKey()));
            foreach (var achievement in completed)
            {
                achievement.Unlock();
                achievement.GetKey(true);
            }

            // The event and the save run even when nothing completed, so listeners may receive an
            // empty list.
            if (OnAchievementUnlocked != null)
            {
                OnAchievementUnlocked(completed);
            }

            SaveData();
        }

        public bool TryPurchaseAchievement(string itemName)
        {
            var target = achievements.OfType<PayCoinAchievement>().Where(a => !a.IsUnlocked && a.ItemName == itemName).FirstOrDefault();
            return TryPurchaseAchievement(target);
        }

        public bool TryPurchaseAchievement(PayCoinAchievement item)
        {
            if (item == null)
            {
                return false;
            }

            // The coin is looked up by the item's ParamName and the cost is its Value. A missing
            // coin or a failed spend leaves the item locked and nothing saved.
            var coin = UserDataManager.Instance.GetVirtualCoin(item.ParamName);
            if (coin == null)
            {
                return false;
            }

            if (UserDataManager.Instance.SpendVirtualCoin(coin, item.Value))
            {
                item.Unlock();
                var key = item.GetKey(true);
                data.UnlockedAchievementKeys.Add(key);
                SaveData();
                return true;
            }
            return false;
        }

        public bool IsUnlocked(AchievementBase achievement)
        {
            // Reads the saved key list rather than the asset flag, and treats a null achievement
            // as unlocked.
            return achievement == null || data.UnlockedAchievementKeys.Contains(achievement.GetKey());
        }

        private void LoadData()
        {
            foreach (var a in achievements)
            {
                // Every asset is locked first, so unlock state comes only from the saved keys and
                // not from the serialized flag.
                a?.Lock();
            }

            data = IOUtility.PlayerPrefs.LoadEncryptedObject<AchievementData>(AchievementDataKey);
            if (data == null)
            {
                data = new AchievementData();
            }
            else
            {
                foreach (var unlocked in data.UnlockedAchievementKeys)
                {
                    // Keys must be unique among the assets, since SingleOrDefault throws when more
                    // than one matches. Saved keys with no matching asset are ignored.
                    var target = achievements.Where(a => a != null && a.GetKey() == unlocked).SingleOrDefault();
                    if (target != null)
                    {
                        target.Unlock();
                    }
                }
            }
        }

        private void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(AchievementDataKey, data);
        }

        [ContextMenu("Reset AchievementData")]
        public void ResetData()
        {
            // Deletes the saved record and relocks every asset without raising any event.
            IOUtility.PlayerPrefs.DeleteEncryptedKey(AchievementDataKey);
            data = new AchievementData();
            foreach (var a in achievements)
            {
                a?.Lock();
            }
        }

        [Serializable]
        private class AchievementData
        {
            public List<string> UnlockedAchievementKeys = new List<string>();
        }
    }
}
