/*
 * A condition-based achievement. Its achieved state is kept in its manager's KeyValueStore under
 * its key. TryAchieving checks the condition and, on the first success, stores the state and calls
 * the listeners once. Ratio and RatioText come from the registered functions, or from the
 * achieved state when none is registered.
 */
using System;
using HyperCasual.Storages;

namespace HyperCasual.User.AchievementSystem
{
    public class Achievement
    {
        private readonly KeyValueStore store;
        private readonly Func<bool> condition;
        private Func<float> ratioFunc;
        private Func<string> ratioTextFunc;
        private Action<Achievement> onAchieved;

        public string Key { get; private set; }

        public string Description { get; private set; }

        internal Achievement(KeyValueStore store, string key, string description, Func<bool> condition)
        {
            this.store = store;
            this.condition = condition;
            Key = key;
            Description = description;
        }

        public bool IsAchieved
        {
            get { return store.GetBool(Key); }
        }

        public float Ratio
        {
            get { return ratioFunc != null ? ratioFunc() : (IsAchieved ? 1f : 0f); }
        }

        public string RatioText
        {
            get { return ratioTextFunc != null ? ratioTextFunc() : (IsAchieved ? "1/1" : "0/1"); }
        }

        public bool TryAchieving()
        {
            if (IsAchieved)
            {
                return true;
            }
            if (!condition())
            {
                return false;
            }
            store.Set(Key, true);
            if (onAchieved != null)
            {
                onAchieved(this);
            }
            return true;
        }

        public void RegisterRatioFunc(Func<float> func)
        {
            ratioFunc = func;
        }

        public void RegisterRatioTextFunc(Func<string> func)
        {
            ratioTextFunc = func;
        }

        public void AddListenerOnAchieved(Action<Achievement> listener)
        {
            onAchieved += listener;
        }
    }
}
