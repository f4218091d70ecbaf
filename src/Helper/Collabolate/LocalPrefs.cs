/*
 * Keeps key/string settings in an asset loaded from Resources and answers lookups through one
 * cached static instance. GetInstance loads the asset on first success and calls Initialize, which
 * builds a dictionary of the enabled entries. ReadString and CheckEntry go through that instance
 * and fall back to the default or false when the asset cannot be loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Helper.Collabolate
{
    [CreateAssetMenu(fileName = "LocalPrefs", menuName = "Tenshoku/LocalPrefs")]
    public class LocalPrefs : ScriptableObject
    {
        /// <summary>
        /// Only a successful load is cached; a failed load is retried on the next call. Once
        /// cached, any resourceName passed to GetInstance is ignored and the same instance is
        /// returned.
        /// </summary>
        private static LocalPrefs _theInstance = null;
        private Dictionary<string, LocalPrefEntry> _theDic;

        [Tooltip("設定項目リスト")]

        public List<LocalPrefEntry> Entries;

        public static string ReadString(string resourceName, string key, string ifNotExists)
        {
            var lp = GetInstance(resourceName);
            if(lp == null)
            {
                return ifNotExists;
            }
            return lp.GetString(key, ifNotExists);
        }

        public static bool CheckEntry(string resourceName, string key)
        {
            var lp = GetInstance(resourceName);
            if (lp == null)
            {
                return false;
            }
            return lp.ExistEntry(key);
        }

        public static LocalPrefs GetInstance(string resourceName)
        {
            if (_theInstance == null)
            {
                _theInstance = Resources.Load<LocalPrefs>(resourceName);
                if (_theInstance == null)
                {
                    return null;
                }
                _theInstance.Initialize();
            }
            return _theInstance;
        }

        public void Initialize()
        {
            _theDic = new Dictionary<string, LocalPrefEntry>();

            foreach (var e in Entries)
            {
                if (!e.Enabled)
                {
                    continue;
                }
                // Disabled entries are skipped. When two enabled entries share a key, the later
                // one in the list wins.
                _theDic[e.Key] = e;
            }
        }

        public bool ExistEntry(string key)
        {
            // Before Initialize has run, every key counts as missing.
            if (_theDic == null)
            {
                return false;
            }
            return _theDic.ContainsKey(key);
        }

        public string GetString(string key)
        {
            if (_theDic == null)
            {
                return null;
            }

            if (!_theDic.ContainsKey(key))
            {
                return null;
            }

            return _theDic[key].StringValue;
        }

        public string GetString(string key, string ifNotExists)
        {
            // The fallback is also returned when the entry exists but its StringValue is null.
            return GetString(key) ?? ifNotExists;
        }
    }
}
