using UnityEngine;

/// <summary>
/// A running timer made by TimerCallBackUtility.
/// </summary>
public class TimerRunStript : MonoBehaviour {
    public bool ignoreTimeScale;        // counts real time
    public bool autoDestroyOnFinish;
    public bool isFinish;
    public float LeftCountTime;          // seconds left

    public void StartTimer() {
    }

    public void PauseTimer() {
    }

    public void StopTimer() {
    }

    public void DestroyTimer() {
    }
}
