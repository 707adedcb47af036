using System;

/// <summary>
/// Calls back once after a delay.
/// </summary>
public static class SetTimeout {
    public static void add(float delay, Action callBack) {
        add(delay, callBack, false, true);
    }

    /// <summary>
    /// ignoreTimeScale counts real time; autoDestroy removes the timer once it has called back.
    /// </summary>
    public static void add(float delay, Action callBack, bool ignoreTimeScale, bool autoDestroy) {
        TimerRunStript timer = TimerCallBackUtility.SetCallOnceTimer(delay, callBack);
        timer.ignoreTimeScale = ignoreTimeScale;
        timer.autoDestroyOnFinish = autoDestroy;
    }
}
