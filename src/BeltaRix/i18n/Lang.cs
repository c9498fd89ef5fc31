/*
 * Translates the game's Chinese source texts into the language of AppConfig.lang. Each language
 * ships as Resources/Lang/<lang>.json: a list of key/text pairs and the opponent names. A key
 * without a text in the table is returned as it is, so the zh table needs no texts.
 */
using System;
using System.Collections.Generic;
using BeltaRix.config;
using UnityEngine;

namespace BeltaRix.i18n
{
    [Serializable]
    public class LangText
    {
        public string key;
        public string text;
    }

    [Serializable]
    public class LangNames
    {
        public string[] names;
    }

    [Serializable]
    public class Lang
    {
        static Lang instance;

        public LangText[] texts;
        public LangNames LangNames;

        private Dictionary<string, string> table;

        public static Lang Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = JsonUtility.FromJson<Lang>(Resources.Load<TextAsset>("Lang/" + AppConfig.Instance.lang).text);
                }

                return instance;
            }
        }

        public string translate(string key)
        {
            if (table == null)
            {
                table = new Dictionary<string, string>();
                foreach (LangText t in texts)
                {
                    table[t.key] = t.text;
                }
            }

            string text;
            return key != null && table.TryGetValue(key, out text) ? text : key;
        }
    }
}
