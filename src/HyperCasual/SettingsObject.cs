/*
 * Base class for a settings asset with one instance per type. Instance loads the asset registered
 * under the type's name from Resources, or makes an empty one, and calls Init() once when the
 * instance is first made if the type is IInitializable.
 */
using UnityEngine;

namespace HyperCasual
{
    public abstract class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                    if (instance == null)
                    {
                        instance = CreateInstance<T>();
                    }
                    // Set before Init, so Init code that reads Instance gets this object.
                    var initializable = instance as IInitializable;
                    if (initializable != null)
                    {
                        initializable.Init();
                    }
                }
                return instance;
            }
        }

        public bool IsInitialized { get; protected set; }
    }
}
