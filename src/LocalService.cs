/*
 * Serves translated UI strings from a JSON "lang" resource through one persistent instance. The
 * first instance to wake keeps itself across scenes and loads the table, and later ones destroy
 * themselves. The chosen language is read from and saved to PlayerPrefs under "Language", and
 * lookups fall back to the key itself whenever no usable translation exists.
 */
using UnityEngine;
using SimpleJSON;

public class LocalService : MonoBehaviour {
    private static LocalService instance = null;
    private JSONNode json;
    private JSONNode lang;
    private JSONNode root;
    private string language = "english";
    private const string preferenceKey = "Language";
    public bool hardCodeCheck = false;

    /// <summary>
    /// Static entry point that returns "no instance" instead of throwing when no LocalService has
    /// woken yet.
    /// </summary>
    public static string Text(string key) {
        if (instance == null) {
            return "no instance";
        }
        return instance.text(key);
    }

    public static string EnglishText(string key) {
        if (instance == null) {
            return "no instance";
        }
        return instance.englishtext(key);
    }

    public static void clearLangSetup() {
        if (PlayerPrefs.HasKey(preferenceKey)) {
            PlayerPrefs.DeleteKey(preferenceKey);
        }
    }

    public static bool hasLangSetup() {
        return PlayerPrefs.HasKey(preferenceKey);
    }

    void Awake() {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        } else if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            loadLanguages();
        }
    }

    public string englishtext(string key) {
        return GetString(root["english"], key);
    }

    public string text(string key) {
        // Loading is retried here in case the resource was absent at Awake; if it is still absent,
        // keys are shown untranslated.
        if (lang == null) {
            loadLanguages();
        }

        if (lang == null) {
            return key;
        }

        // With hardCodeCheck on in the editor, every lookup shows its raw key.
        if (hardCodeCheck && Application.isEditor) {
            return key;
        }

        if (key == null || key.Length == 0) {
            return string.Empty;
        }

        return GetString(lang, key);
    }

    /// <summary>
    /// A null or empty translation yields the key, so a missing "play" entry displays "play".
    /// </summary>
    private static string GetString(JSONNode language, string key) {
        string validatedTranslation = GetRawString(language, key);
        if (validatedTranslation == null) {
            return key;
        }

        if (validatedTranslation != string.Empty) {
            return validatedTranslation;
        }

        // Fallback to its key if not found
        return key;
    }

    private static string GetRawString(JSONNode language, string key) {
        return (string)language[key];
    }

    private void loadLanguages() {
        TextAsset t = Resources.Load("lang") as TextAsset;
        if (t == null) {
            return;
        }
        json = JSON.Parse(t.text);
        root = json["lang"];

        if (PlayerPrefs.HasKey(preferenceKey)) {
            language = PlayerPrefs.GetString(preferenceKey);
        }

        // A saved language that the table lacks falls back to English, and language is set to
        // "english" as well.
        lang = root[language];
        if (lang == null) {
            language = "english";
            lang = root[language];
        }
    }

    public static string CurrentLanguage {
        get { return instance.language; }
        // Saves the choice and switches lookups at once; it reads instance and root directly, so
        // it needs an awoken instance with a loaded table.
        set {
            PlayerPrefs.SetString(preferenceKey, value);
            instance.language = value;
            instance.lang = instance.root[instance.language];
        }
    }
}
