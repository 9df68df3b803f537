// Stand-in for NGUI 2.x localization (the old static API): Localization and UILocalize.
// A language is a text asset of `key = value` lines: one of `languages` with that name, or else
// Resources/I18N/<language>. `\n` in a value stands for a line break; lines without '=' and lines
// starting with "//" are skipped.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    static Localization mInstance;

    /// <summary>
    /// The language used until currentLanguage is set.
    /// </summary>
    public string startingLanguage = "English";

    /// <summary>
    /// Language assets, looked up by name before Resources/I18N.
    /// </summary>
    public TextAsset[] languages;

    // The loaded language outlives the instance (a scene's Localization object goes with its level).
    static readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    static string mLanguage;

    /// <summary>
    /// The live instance; one is made (and kept across level loads) if there is none.
    /// </summary>
    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
                if (mInstance == null)
                {
                    var go = new GameObject("Localization");
                    Object.DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    void Awake()
    {
        if (mInstance == null) mInstance = this;
    }

    void OnDestroy()
    {
        if (mInstance == this) mInstance = null;
    }

    /// <summary>
    /// Setting it loads that language's table and re-localizes every live UILocalize.
    /// </summary>
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            Load(value);
            foreach (UILocalize loc in Object.FindObjectsOfType(typeof(UILocalize))) loc.Localize();
        }
    }

    void Load(string language)
    {
        mLanguage = language;
        mDictionary.Clear();
        if (string.IsNullOrEmpty(language)) return;
        TextAsset asset = null;
        if (languages != null)
            foreach (TextAsset a in languages)
                if (a != null && a.name == language) asset = a;
        if (asset == null) asset = Resources.Load("I18N/" + language) as TextAsset;
        if (asset == null)
        {
            Debug.LogWarning("Localization: no text asset for language " + language);
            return;
        }
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (eq <= 0 || line.StartsWith("//")) continue;
            string key = line.Substring(0, eq).Trim();
            mDictionary[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }

    string Get(string key)
    {
        if (mLanguage == null) Load(startingLanguage);
        string value;
        return key != null && mDictionary.TryGetValue(key, out value) ? value : key;
    }

    /// <summary>
    /// The text for key in the current language, or key itself where there is none.
    /// </summary>
    public static string Localize(string key)
    {
        return instance.Get(key);
    }
}

/// <summary>
/// Shows the localized text of key on the label (or the sprite name on the sprite) of its object, on
/// start and whenever it is enabled or the language changes. An empty key takes the label's text.
/// </summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    bool mStarted;

    void Start()
    {
        mStarted = true;
        Localize();
    }

    void OnEnable()
    {
        if (mStarted) Localize();
    }

    public void Localize()
    {
        UILabel[] labels = GetComponents<UILabel>();
        UISprite[] sprites = GetComponents<UISprite>();
        UILabel label = labels.Length > 0 ? labels[0] : null;
        if (label == null && sprites.Length == 0) label = GetComponent<UILabel>();
        if (string.IsNullOrEmpty(key) && label != null) key = label.text;
        if (string.IsNullOrEmpty(key)) return;
        string value = Localization.Localize(key);
        if (label != null) label.text = value;
        else if (sprites.Length > 0) sprites[0].spriteName = value;
    }
}
