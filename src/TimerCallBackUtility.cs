using System;
using UnityEngine;

public static class TimerCallBackUtility {
    /// <summary>
    /// Starts a countdown of the given seconds that calls back once.
    /// </summary>
    public static TimerRunStript SetCallOnceTimer(float time, Action callBack) {
        GameObject obj = new GameObject("Timer");
        TimerRunStript timer = obj.AddComponent<TimerRunStript>();
        timer.Initialize(time, callBack);
        return timer;
    }
}
