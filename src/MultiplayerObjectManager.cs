using UnityEngine;

/// <summary>
/// The character objects, one per character id.
/// </summary>
public static class MultiplayerObjectManager {
    /// <summary>
    /// The character object of id; with isCreate it is made if missing.
    /// </summary>
    public static GameObject GetPlayerObject(int characterID, bool isCreate = false) {
        return null;
    }

    public static void DestoryPlayer(int characterID) {
    }

    /// <summary>
    /// Id of the character the player chose.
    /// </summary>
    public static int GetSavePlayerID() {
        return 0;
    }
}
