using UnityEngine;

/// <summary>
/// Counts the gems (diamond pieces) picked up on a map: a piece of the map whose totalNum is the
/// number of gems placed. Instance is the collector of the current map, or null.
/// </summary>
public class ItemCollector : MonoBehaviour {
    public static ItemCollector Instance = null;

    public int totalNum;
    public int collectNum;

    void Awake() {
        Instance = this;
    }

    void OnEnable() {
        Instance = this;
        collectNum = 0;
        CheckAndSendNum();
    }

    void OnDisable() {
        if (Instance == this) {
            Instance = null;
        }
    }

    void OnDestroy() {
        if (Instance == this) {
            Instance = null;
        }
    }

    /// <summary>
    /// One more gem picked up.
    /// </summary>
    public void Collect() {
        collectNum++;
        if (totalNum > 0 && collectNum > totalNum) {
            collectNum = totalNum;
        }
        CheckAndSendNum();
    }

    /// <summary>
    /// Sends the counts again (EventEnum.ItemCollectInfo: collected, total).
    /// </summary>
    public void CheckAndSendNum() {
        GlobalEvent.DispatchEvent(EventEnum.ItemCollectInfo, collectNum, totalNum);
    }
}
