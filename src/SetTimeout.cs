using System;

/// <summary>
/// Runs a function after a delay.
/// </summary>
public static class SetTimeout {
    public static void add(float delay, Action callBack) {
    }

    public static void add(float delay, Action callBack, bool ignoreTimeScale, bool once) {
    }
}
