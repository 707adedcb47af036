using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the interface by key, in the device language; a language without its own texts falls
/// back to English.
/// </summary>
public static class UILangLocalManager {
    [System.Serializable]
    public class LangText {
        public string key;
        public string text;
    }

    static Dictionary<string, string> texts = new Dictionary<string, string>();

    public static void Initialize(SystemLanguage language) {
        List<LangText> list = Resources.Load<TextAsset>("Lang/" + language) != null
            ? AssetDataUtils.LoadJsonFileToAssetData<LangText>("Lang/" + language)
            : AssetDataUtils.LoadJsonFileToAssetData<LangText>("Lang/" + SystemLanguage.English);
        texts = new Dictionary<string, string>();
        foreach (LangText t in list) {
            texts[t.key] = t.text;
        }
    }

    /// <summary>
    /// The text of the key with the arguments filled in; an unknown key gives the key itself.
    /// </summary>
    public static string GetText(string key, params object[] args) {
        string text;
        if (!texts.TryGetValue(key, out text)) {
            return key;
        }
        return args != null && args.Length > 0 ? string.Format(text, args) : text;
    }
}
