using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which parts of the player's look are unlocked, kept in PlayerPrefs under "PlayerPartUnlock"
/// as "Type:id" entries. Part 0 of each type is unlocked from the start. The server gets the
/// lists on each login (RoleChangeNet, TrailChangeNet, PlayerHeadIconNet) and keeps their union.
/// </summary>
public class PlayerPartUnlockDataController {
    const string SaveKey = "PlayerPartUnlock";

    List<string> unlockList = new List<string>();

    public void Initialize() {
        unlockList = new List<string>(PlayerPrefs.GetString(SaveKey, string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        foreach (PlayerPartType type in Enum.GetValues(typeof(PlayerPartType))) {
            Unlock(type, 0);
        }
    }

    public bool IsUnlock(PlayerPartType type, int id) {
        return unlockList.Contains(type + ":" + id);
    }

    public void Unlock(PlayerPartType type, int id) {
        if (!IsUnlock(type, id)) {
            unlockList.Add(type + ":" + id);
            PlayerPrefs.SetString(SaveKey, string.Join(",", unlockList.ToArray()));
        }
    }

    /// <summary>
    /// The unlocked ids of one type.
    /// </summary>
    public List<int> GetUnlockList(PlayerPartType type) {
        List<int> ids = new List<int>();
        foreach (string item in unlockList) {
            if (item.StartsWith(type + ":")) {
                ids.Add(int.Parse(item.Substring(item.IndexOf(':') + 1)));
            }
        }
        return ids;
    }
}
