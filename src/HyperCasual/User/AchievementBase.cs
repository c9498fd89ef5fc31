/*
 * Holds the shared serialized fields of every achievement asset and the contract the manager and
 * UI call: a persistent key, a completion test, a description and progress text. The unlock flag
 * is serialized but is overwritten at runtime through Lock and Unlock.
 */
using UnityEngine;

namespace HyperCasual.User
{
    public abstract class AchievementBase : ScriptableObject
    {
        /// <summary>
        /// Not serialized; subclasses fill it lazily in GetKey.
        /// </summary>
        protected string key;

        [SerializeField]
        protected string paramName;

        [SerializeField]
        protected string howToUnlockText;

        [SerializeField]
        protected int value;

        [SerializeField]
        protected bool isUnlocked;

        public abstract string GetKey(bool refresh = false);

        public string ParamName
        {
            get { return paramName; }
            internal set { paramName = value; }
        }

        public virtual string GetDescription()
        {
            if (string.IsNullOrEmpty(howToUnlockText))
                return string.Format("{0} {1} in a game", Value, paramName);
            else
                return howToUnlockText;
        }

        public int Value
        {
            get { return value; }
        }

        public virtual bool IsUnlocked
        {
            get { return isUnlocked; }
        }

        public abstract bool IsCompleted(int value, string key);

        public abstract string GetRatioText();

        public abstract float GetRatio();

        internal void Lock()
        {
            isUnlocked = false;
        }

        internal void Unlock()
        {
            isUnlocked = true;
        }
    }
}
