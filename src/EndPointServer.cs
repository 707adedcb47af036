using UnityEngine;

/// <summary>
/// End point of a level map. instance is the end point of the current map, or null.
/// </summary>
public class EndPointServer : MonoBehaviour {
    public static EndPointServer instance = null;

    void Awake() {
        instance = this;
    }
}
