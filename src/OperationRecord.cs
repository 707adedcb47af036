using UnityEngine;

/// <summary>
/// One player operation of a recorded run, with the player's state at that time.
/// </summary>
[System.Serializable]
public class OperationRecord {
    public float currentTime;
    public OperaType operaType;
    public Vector3 speed;
    public Vector3 pos;
    public Vector3 angle;
}
