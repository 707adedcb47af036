using UnityEngine;

/// <summary>
/// End point of a level map (the "endPoint" piece, a trigger). The hero touching it stops and the
/// level ends (GameLogicManager.IntoEndPoint). instance is the end point of the current map, or
/// null.
/// </summary>
public class EndPointServer : MonoBehaviour {
    public static EndPointServer instance = null;

    void Awake() {
        instance = this;
    }

    void OnEnable() {
        instance = this;
    }

    void OnDisable() {
        if (instance == this) {
            instance = null;
        }
    }

    void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        Player player = other.GetComponent<Player>();
        GameLogicManager logic = GameLogicManager.instance;
        if (player == null || !player.isLive || logic == null || !logic.isStart || logic.isFinishMission) {
            return;
        }
        Debug.Log("IntoEndPoint");
        player.StopMove();
        AudioManager.Instance.PlaySFX("endPoint");
        logic.IntoEndPoint();
    }
}
