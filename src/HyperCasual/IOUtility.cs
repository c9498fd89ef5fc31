/*
 * Storage helpers. PlayerPrefs keeps objects as JsonUtility JSON, encrypted with Enc, under a
 * PlayerPrefs string key.
 */
namespace HyperCasual
{
    public static class IOUtility
    {
        public static class PlayerPrefs
        {
            private static Enc enc;

            private static Enc Enc
            {
                get { return enc ?? (enc = new Enc("HyperCasualPrefs", "PrefsSalt2019")); }
            }

            /// <summary>
            /// Returns null (default) when nothing is stored under the key.
            /// </summary>
            public static T LoadEncryptedObject<T>(string key)
            {
                if (!UnityEngine.PlayerPrefs.HasKey(key))
                {
                    return default(T);
                }
                return UnityEngine.JsonUtility.FromJson<T>(Enc.DecryptString(UnityEngine.PlayerPrefs.GetString(key)));
            }

            public static void SaveEncryptedObject(string key, object obj)
            {
                UnityEngine.PlayerPrefs.SetString(key, Enc.EncryptString(UnityEngine.JsonUtility.ToJson(obj)));
                UnityEngine.PlayerPrefs.Save();
            }

            public static void DeleteEncryptedKey(string key)
            {
                UnityEngine.PlayerPrefs.DeleteKey(key);
                UnityEngine.PlayerPrefs.Save();
            }
        }
    }
}
