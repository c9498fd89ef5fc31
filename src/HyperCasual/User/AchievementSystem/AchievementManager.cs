/*
 * Makes condition-based achievements. There is one manager per name, and each keeps its
 * achievements' state in the KeyValueStore "AchievementSystem.<name>".
 */
using System;
using System.Collections.Generic;
using HyperCasual.Storages;

namespace HyperCasual.User.AchievementSystem
{
    /// <summary>
    /// Keeps one manager per name for the life of the process. Each manager is bound to its own
    /// KeyValueStore. Achievements made by a manager all read and write their achieved flags in
    /// that store, keyed by each achievement's key.
    /// </summary>
    public class AchievementManager
    {
        /// <summary>
        /// This static cache keeps two Get calls with the same name on the same manager, and so on
        /// the same store.
        /// </summary>
        private static readonly Dictionary<string, AchievementManager> managers = new Dictionary<string, AchievementManager>();

        private readonly KeyValueStore store;

        private AchievementManager(string name)
        {
            store = KeyValueStore.Get("AchievementSystem." + name);
        }

        public static AchievementManager Get(string name)
        {
            AchievementManager manager;
            if (!managers.TryGetValue(name, out manager))
            {
                manager = new AchievementManager(name);
                managers[name] = manager;
            }
            return manager;
        }

        /// <summary>
        /// Each call makes a new Achievement. Two achievements with the same key share the stored
        /// flag, but not their listeners or ratio functions.
        /// </summary>
        public Achievement MakeNewAchievement(string key, string description, Func<bool> condition)
        {
            return new Achievement(store, key, description, condition);
        }
    }
}
