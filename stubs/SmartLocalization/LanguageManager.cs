/*
 * Stand-in for the localisation plug-in's LanguageManager. Each language is one plain file under the
 * Resources root, Language.<code>.txt, with a "key=value" line per key; a texture key's value is the
 * Resources path of its PNG. English is loaded first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

    public class LanguageManager
    {
        private static LanguageManager instance;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        private static string LanguageFile(string languageCode)
        {
            return Path.Combine(Resources.root, "Language." + languageCode + ".txt");
        }

        /// <summary>
        /// The system's two-letter language where a file for it exists, else an empty string.
        /// </summary>
        public string GetSupportedSystemLanguageCode()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return File.Exists(LanguageFile(code)) ? code : string.Empty;
        }

        public void ChangeLanguage(string languageCode)
        {
            values.Clear();
            foreach (string line in File.ReadAllLines(LanguageFile(languageCode)))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        public string GetTextValue(string key)
        {
            return values.TryGetValue(key, out string value) ? value : null;
        }

        public Texture GetTexture(string key)
        {
            string path = GetTextValue(key);
            return path == null ? null : (Texture)Resources.Load(path, typeof(Texture2D));
        }
    }
}
