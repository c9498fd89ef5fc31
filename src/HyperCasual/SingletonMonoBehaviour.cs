/*
 * Base class for the scene's one instance of a MonoBehaviour. Instance returns the cached object,
 * else the first one in the scene (inactive ones included, since many singletons deactivate
 * themselves in Start), else a new GameObject carrying the component.
 */
using UnityEngine;

namespace HyperCasual
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>(true);
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        public static bool IsInstantiated()
        {
            return instance != null;
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
            }
        }
    }
}
