using System;
using UnityEngine;

/// <summary>
/// A countdown on its own object: it calls back once when it reaches zero. It counts game time
/// unless ignoreTimeScale is set.
/// </summary>
public class TimerRunStript : MonoBehaviour {
    public bool ignoreTimeScale;        // counts real time
    public bool autoDestroyOnFinish;
    public bool isFinish;
    public float LeftCountTime;          // seconds left

    Action callBack;
    bool isRunning;

    public void Initialize(float time, Action callBack) {
        LeftCountTime = Mathf.Max(0, time);
        this.callBack = callBack;
        // A zero-length timer is finished from the start; its callback still comes on the next
        // frame.
        isFinish = time <= 0;
        isRunning = true;
    }

    void Update() {
        if (!isRunning) {
            return;
        }
        LeftCountTime -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (LeftCountTime <= 0) {
            LeftCountTime = 0;
            isRunning = false;
            isFinish = true;
            if (callBack != null) {
                callBack();
            }
            if (autoDestroyOnFinish && this != null) {
                DestroyTimer();
            }
        }
    }

    public void StartTimer() {
        isRunning = !isFinish;
    }

    public void PauseTimer() {
        isRunning = false;
    }

    public void StopTimer() {
        isRunning = false;
    }

    public void DestroyTimer() {
        isRunning = false;
        Destroy(gameObject);
    }
}
