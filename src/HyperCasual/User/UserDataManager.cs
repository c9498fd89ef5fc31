/*
 * Keeps the user's statistics in one encrypted PlayerPrefs record. Init loads it once and counts
 * the login day of the local date the game starts on: a new date adds a day to the total and
 * continues the consecutive count when the last login was yesterday, else restarts it at 1. Every
 * Increment, Set and Spend saves the record; code that changes Data directly calls SaveData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HyperCasual.User
{
    /// <summary>
    /// Holds one UserData object that the getters and counters read and change in place. After each
    /// change the whole object is written back. Data is null until Init runs, and
    /// SettingsObject.Instance runs Init when it first makes the manager, so callers that go
    /// through Instance get a loaded record. Coins and extension values are lists searched by key
    /// with Find, so the first match wins. GetVirtualCoin adds entries without saving, and the next
    /// call that saves writes them.
    /// </summary>
    public class UserDataManager : SettingsObject<UserDataManager>, IInitializable
    {
        [Serializable]
        public class UserData
        {
            public int totalGames;
            public int totalWin;
            public int totalContinues;
            public int bestScore;
            public int totalScore;

            public int totalLoginDays;
            public int continuousLoginDays;
            /// <summary>
            /// This is the local date as yyyy-MM-dd text. In a new record it is null, which never
            /// equals today's text.
            /// </summary>
            public string lastLoginDate;

            /// <summary>Milliseconds, as BeltaRix.Utils.CurrentTimeMillis gives them.</summary>
            public long lastShowInterstitialTime;
            public long startGameNotPromptTime;

            public int tournamentTimes;
            public int currentTournamentLevel;
            public long lastTournamentLevelSuccessTime;
            public long tournamentResetCDTime;
            public long tournamentDoubleExpStartTime;

            public List<VirtualCoin> coins = new List<VirtualCoin>();
            public List<ExtensionValue> extensionValues = new List<ExtensionValue>();
        }

        [Serializable]
        public class VirtualCoin
        {
            public string Key;
            public int Current;
        }

        /// <summary>
        /// A game-defined statistic: its total over all games and its best in one game.
        /// </summary>
        [Serializable]
        public class ExtensionValue
        {
            public string Key;
            public int Total;
            public int Best;
        }

        private const string UserDataKey = "UserDataKey";
        /// <summary>
        /// The date is formatted with the invariant culture, so the stored text and the comparison
        /// in Init do not depend on the device's culture.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd";

        [NonSerialized]
        private UserData data;

        public UserData Data
        {
            get { return data; }
        }

        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
            // LoadEncryptedObject gives null when no record is stored, so a new user starts from
            // an empty UserData.
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<UserData>(UserDataKey) ?? new UserData();

            var today = DateTime.Now.Date;
            var todayText = today.ToString(DateFormat, CultureInfo.InvariantCulture);
            // With the same date as stored, nothing changes and nothing is saved. If the stored
            // date is yesterday and continuousLoginDays is 3, it becomes 4. An older or null date
            // resets it to 1. In every new-date case totalLoginDays rises by 1.
            if (data.lastLoginDate != todayText)
            {
                var yesterdayText = today.AddDays(-1).ToString(DateFormat, CultureInfo.InvariantCulture);
                data.totalLoginDays++;
                data.continuousLoginDays = data.lastLoginDate == yesterdayText ? data.continuousLoginDays + 1 : 1;
                data.lastLoginDate = todayText;
                // The record is saved at once, so a restart on the same date finds today's text
                // and counts nothing again.
                SaveData();
            }
        }

        public void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(UserDataKey, data);
        }

        public int GetTotalGames() { return data.totalGames; }

        public int GetTotalWin() { return data.totalWin; }

        public int GetTotalContinues() { return data.totalContinues; }

        public int GetBestScore() { return data.bestScore; }

        public int GetTotalScore() { return data.totalScore; }

        public int GetTotalLoginDays() { return data.totalLoginDays; }

        public int GetContinuousLoginDays() { return data.continuousLoginDays; }

        public int getTournamentTimes() { return data.tournamentTimes; }

        public long GetLastShowInterstitialTime() { return data.lastShowInterstitialTime; }

        public void IncrementGamePlayCount(int count)
        {
            data.totalGames += count;
            SaveData();
        }

        public void IncrementTotalWinCount()
        {
            data.totalWin++;
            SaveData();
        }

        public void IncrementContinueCount(int count)
        {
            data.totalContinues += count;
            SaveData();
        }

        public void IncrementTournamentPlayCount(int count)
        {
            data.tournamentTimes += count;
            SaveData();
        }

        public void SetLastShowInterstitialTime(long timeMillis)
        {
            data.lastShowInterstitialTime = timeMillis;
            SaveData();
        }

        /// <summary>
        /// A new dictionary is built on each read. Its values are the stored ExtensionValue
        /// objects, so editing one edits the record, which is written only by SaveData. Adding or
        /// removing keys does not change the record. Two entries with the same Key make
        /// ToDictionary throw.
        /// </summary>
        public Dictionary<string, ExtensionValue> AllExtensionValues
        {
            get { return data.extensionValues.ToDictionary(v => v.Key); }
        }

        public int GetBestValue(string key)
        {
            // An unknown key reads as 0 and adds no entry.
            var value = data.extensionValues.Find(v => v.Key == key);
            return value == null ? 0 : value.Best;
        }

        public int GetTotalValue(string key)
        {
            var value = data.extensionValues.Find(v => v.Key == key);
            return value == null ? 0 : value.Total;
        }

        /// <summary>
        /// Returns the coin with the key, adding an empty one on first use.
        /// </summary>
        public VirtualCoin GetVirtualCoin(string key)
        {
            var coin = data.coins.Find(c => c.Key == key);
            if (coin == null)
            {
                coin = new VirtualCoin { Key = key };
                // The new coin exists only in memory until the next SaveData writes the record.
                data.coins.Add(coin);
            }
            return coin;
        }

        public bool SpendVirtualCoin(VirtualCoin coin, int amount)
        {
            // When the balance is short, this returns false and leaves the coin as it is. Spending
            // exactly the balance leaves 0.
            if (coin.Current < amount)
            {
                return false;
            }
            coin.Current -= amount;
            // The coin is changed in place, so only a coin taken from the record through
            // GetVirtualCoin changes what is saved here.
            SaveData();
            return true;
        }
    }
}
