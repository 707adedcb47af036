using UnityEngine;

/// <summary>
/// Asks whether to unlock a difficulty page of the level chooser.
/// </summary>
public class GameLevelLock_Dialog : MonoBehaviour {
    public void Open(LevelTopShowItem item, string diffInfo) {
    }
}
