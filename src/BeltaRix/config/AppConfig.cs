/*
 * App settings shipped as Resources/AppConfig.json and read once on first use: the language of the
 * texts, the logo to show, the config server URL (formatted with the app version and a timestamp)
 * and whether ad buttons ask for a video only when one is available.
 */
using System;
using UnityEngine;

namespace BeltaRix.config
{
    [Serializable]
    public class AppConfig
    {
        static AppConfig instance;

        public string lang;
        public string logo;
        public string configURL;
        public bool showAdWhenAvailable;

        public static AppConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = JsonUtility.FromJson<AppConfig>(Resources.Load<TextAsset>("AppConfig").text);
                }

                return instance;
            }
        }
    }
}
