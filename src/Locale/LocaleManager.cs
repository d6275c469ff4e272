/*
 * Holds the active key-to-text dictionary as a singleton that survives scene loads. Init first
 * loads the bundled Resources asset for the device language (falling back to "en") synchronously,
 * then starts a coroutine that may download a newer file. That file is tagged with the server's
 * locale version, stored in persistent storage, and its version is recorded per account in player
 * prefs. Every successful load replaces the whole dictionary rather than merging, and lookups of
 * missing keys return the key itself.
 */
using KritikaMobile.Network;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Locale
{
    public class LocaleManager : SingletonMonoBehaviour<LocaleManager>
    {
        /// <summary>
        /// Prefix for both the Resources asset name and the downloaded file name, e.g. "Locale_ko"
        /// and "Locale_ko.txt".
        /// </summary>
        public const string localPathPrefix = "Locale_";
        public const string DefaultLanguage = "en";

        public LocaleManager() { }

        /// <summary>
        /// Language of the bundled asset actually loaded, or null when neither asset exists. A
        /// downloaded file does not change it.
        /// </summary>
        public string currentServiceLocale { get; set; }

        Dictionary<string, string> Dictionary = new Dictionary<string, string>();

        /// <summary>
        /// A null key throws from TryGetValue. An untranslated key is shown as its raw text.
        /// </summary>
        public string Get(string key)
        {
            string localizedString;
            if (Dictionary.TryGetValue(key, out localizedString))
            {
                return localizedString;
            }
            return key;
        }

        public override void Init()
        {
            DontDestroyOnLoad(gameObject);
            // Loading synchronously first means Get works as soon as Init returns. The web load
            // may later replace the dictionary.
            Load();
            StartCoroutine(LoadFromWeb());

        }

        public void Load()
        {
            var asset = Resources.Load(localPathPrefix + Locale.CurrentLanguage(), typeof(TextAsset)) as TextAsset;
            if (asset != null)
            {
                currentServiceLocale = Locale.CurrentLanguage();
                Reader reader = new Reader(asset);
                Dictionary = reader.ReadDictionary();
            }
            else
            {
                asset = Resources.Load(localPathPrefix + DefaultLanguage, typeof(TextAsset)) as TextAsset;
                if (asset != null)
                {
                    currentServiceLocale = DefaultLanguage;
                    Reader reader = new Reader(asset);
                    Dictionary = reader.ReadDictionary();
                }
                else
                {
                    // The dictionary keeps whatever it held before, which is empty at first, so
                    // every Get returns its key.
                    currentServiceLocale = null;
                }
            }

        }

		void Start ()
		{
        }

        public IEnumerator LoadFromWeb()
        {
            // Without an initialized NetworkManager and server info, the coroutine ends and
            // nothing changes.
            if (NetworkManager.Instance.isInit && NetworkManager.Instance.currentServerInfo != null)
            {
                int localeVersion = NetworkManager.Instance.currentServerInfo.localeVersion;
                string fileName = localPathPrefix + Locale.CurrentLanguage() + ".txt";
                // Combines the app version and the server's locale version, e.g. V and 7 give
                // "V.7". The result serves as both a URL path segment and the cache tag.
                string currentLocaleVersion = Constants.VERSION + "." + localeVersion;
                string appendLocaleUrl;

                if (NetworkManager.Instance.GetGMSServerRegion() == "cn_1")
                    appendLocaleUrl = "http://locale-cn.example/locale/" + currentLocaleVersion + "/" + fileName;
                else
                    appendLocaleUrl = "http://locale.example/locale/" + currentLocaleVersion + "/" + fileName;

                string filePath = Application.persistentDataPath + "/" + fileName;

                // A locale version of 0 means no download and no use of any cached file.
                if (localeVersion == 0)
                {
                    yield break;
                }

                // The cached file is used only when it exists and its recorded version matches. A
                // stale file is deleted before downloading.
                string savedVersion = PlayerPrefsManager.Instance.GetStringAccount("LocaleVersion");
                if (File.Exists(filePath))
                {
                    if (!string.IsNullOrEmpty(savedVersion) && currentLocaleVersion.Equals(savedVersion))
                    {
                        LoadFromPath(filePath);
                        yield break;
                    }
                    else
                    {
                        File.Delete(filePath);
                    }
                }

                using (var www = new WWW(appendLocaleUrl))
                {
                    yield return www;
                    // On a download error nothing is written and the current dictionary stays.
                    // Because the stale file was already deleted, the next run downloads again.
                    if (www.error == null)
                    {
                        File.WriteAllBytes(filePath, www.bytes);
                        LoadFromPath(filePath);

                        // The version is recorded after LoadFromPath returns, which swallows parse
                        // errors, so it is saved whether or not parsing succeeded.
                        PlayerPrefsManager.Instance.SetStringAccount("LocaleVersion", currentLocaleVersion);
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// The dictionary is assigned only after ReadDictionary returns, so any read or parse
        /// exception leaves the previous dictionary in place.
        /// </summary>
        void LoadFromPath(string path)
        {
            try
            {
                Reader reader = new Reader(File.ReadAllBytes(path));
                Dictionary = reader.ReadDictionary();
            }
            catch (Exception)
            {

            }
        }
	}
}
