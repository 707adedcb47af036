using System;

/// <summary>
/// Creates timers.
/// </summary>
public static class TimerCallBackUtility {
    /// <summary>
    /// A timer that calls callBack once after time seconds.
    /// </summary>
    public static TimerRunStript SetCallOnceTimer(float time, Action callBack) {
        return null;
    }
}
