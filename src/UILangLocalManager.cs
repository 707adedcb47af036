using UnityEngine;

/// <summary>
/// Texts of the game in the player's language, looked up by key.
/// </summary>
public static class UILangLocalManager {
    public static void Initialize(SystemLanguage language) {
    }

    /// <summary>
    /// The text of key, with args filled into its {0}, {1}... places.
    /// </summary>
    public static string GetText(string key, params object[] args) {
        return null;
    }
}
