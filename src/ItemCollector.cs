using UnityEngine;

/// <summary>
/// Counts the items picked up on a map. Instance is the collector of the current map, or null.
/// </summary>
public class ItemCollector : MonoBehaviour {
    public static ItemCollector Instance = null;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Sends the counts again (EventEnum.ItemCollectInfo).
    /// </summary>
    public void CheckAndSendNum() {
    }
}
