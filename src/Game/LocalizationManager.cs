/*
 * Gives the interface words in the device's language: Russian on a Russian device, English
 * otherwise. An unknown key is returned as it is. Kept across scenes like the other managers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class LocalizationManager : MonoBehaviour
    {
        private static LocalizationManager manager = null;

        /// <summary>
        /// Finds the existing manager and caches it; if none exists, it creates one on a new
        /// GameObject.
        /// </summary>
        public static LocalizationManager instance
        {
            get
            {
                if (manager == null)
                {
                    manager = FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;
                }

                if (manager == null)
                {
                    var obj = new GameObject("LocalizationManager");
                    manager = obj.AddComponent(typeof(LocalizationManager)) as LocalizationManager;
                }

                return manager;
            }

            private set { }
        }

        private static readonly Dictionary<string, string> english = new Dictionary<string, string>
        {
            { "Win", "Win" }, { "Fail", "Fail" }, { "On", "On" }, { "Off", "Off" }
        };

        private static readonly Dictionary<string, string> russian = new Dictionary<string, string>
        {
            { "Win", "Победа" }, { "Fail", "Поражение" }, { "On", "Вкл" }, { "Off", "Выкл" }
        };

        /// <summary>
        /// Kept across scenes; when an extra copy appears, this one's GameObject is destroyed, so
        /// the first one stays.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(this);

            if (FindObjectsOfType(GetType()).Length > 1)
            {
                Destroy(gameObject);
            }
        }

        public string GetWord(string key)
        {
            // The device language is checked on every call: Russian picks the Russian table, and
            // every other language gets English.
            var words = Application.systemLanguage == SystemLanguage.Russian ? russian : english;
            string word;
            // A key missing from the table is returned unchanged, so "Draw" comes back as "Draw".
            return words.TryGetValue(key, out word) ? word : key;
        }
    }
}
