using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character objects, one per character id: an instance of the prefab "hero" (a root holding
/// the child "player" with the Player) named "hero_" + id. The chosen character id is kept in
/// PlayerPrefs under "PlayerRoleID".
/// </summary>
public static class MultiplayerObjectManager {
    public const string SaveKey = "PlayerRoleID";
    public const string PrefabName = "hero";

    static Dictionary<int, GameObject> players = new Dictionary<int, GameObject>();

    /// <summary>
    /// The character object of id; with isCreate it is made if missing.
    /// </summary>
    public static GameObject GetPlayerObject(int characterID, bool isCreate = false) {
        GameObject obj;
        if (players.TryGetValue(characterID, out obj) && obj != null) {
            return obj;
        }
        if (!isCreate) {
            return null;
        }
        obj = GetInstanceObject.GetInstance(PrefabName);
        obj.name = PrefabName + "_" + characterID;
        players[characterID] = obj;
        return obj;
    }

    public static void DestoryPlayer(int characterID) {
        GameObject obj;
        if (players.TryGetValue(characterID, out obj)) {
            players.Remove(characterID);
            if (obj != null) {
                obj.SetActive(false);
                Object.Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Id of the character the player chose.
    /// </summary>
    public static int GetSavePlayerID() {
        return PlayerPrefs.GetInt(SaveKey, 0);
    }
}
