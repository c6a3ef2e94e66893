/*
 * Keeps a Text component showing the current translation of localizedKey. Start subscribes to
 * language changes and applies the text once right away. OnDestroy unsubscribes only while a
 * LanguageManager instance still exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor //Strange, but localized text for BUILD in contract to EDITOR can be placed only in this namespace. Alarm
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey = "INSERT_KEY_HERE";

        private Text textObject;

        // Use this for initialization
        void Start()
        {
            textObject = GetComponent<Text>();
            LanguageManager manager = LanguageManager.Instance;
            manager.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(manager);            
        }

        void OnDestroy()
        {
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        void OnChangeLanguage(LanguageManager languageManager)
        {
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
