// Stand-in for the Java side of the Android build: the Unity player and its activity (whose
// UserLogin signs in the player whose id and name are this stand-in's settings STANDIN_ANDROID_ID
// and STANDIN_ANDROID_NAME, with the result code STANDIN_ANDROID_LOGIN_CODE, answering
// SDKManager.OnLoginResult on a later frame), DataEye's DCTracking and java.util.HashMap.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public static class AndroidPlugins
{
    const string UnityPlayer = "com.unity3d.player.UnityPlayer";
    const string Activity = "com.unity3d.player.UnityPlayerActivity";

    static AndroidJavaObject currentActivity;

    /// <summary>Registers the Java classes with the engine's AndroidJavaObject.</summary>
    public static void Register()
    {
        AndroidJavaObject.RegisterClass(UnityPlayer, (obj, method, args) =>
        {
            if (method != "get_currentActivity") return null;
            if (currentActivity == null) currentActivity = new AndroidJavaObject(Activity);
            return currentActivity;
        });
        AndroidJavaObject.RegisterClass(Activity, (obj, method, args) =>
        {
            if (method == "UserLogin") UserLogin();
            return null;
        });
        // setEffectPoint only records a point, and the call is already logged by AndroidJavaObject.
        AndroidJavaObject.RegisterClass("com.dataeye.tracking.DCTracking", (obj, method, args) => null);
        AndroidJavaObject.RegisterClass("java.util.HashMap", HashMap);
    }

    /// <summary>The channel's login: the result goes to SDKManager.OnLoginResult as JSON.</summary>
    static void UserLogin()
    {
        string code = Environment.GetEnvironmentVariable("STANDIN_ANDROID_LOGIN_CODE") ?? "0";
        var json = new StringBuilder("{\"code\":").Append(Quote(code));
        if (code == "0")
        {
            string id = Environment.GetEnvironmentVariable("STANDIN_ANDROID_ID") ?? "AN_10001";
            string name = Environment.GetEnvironmentVariable("STANDIN_ANDROID_NAME") ?? "AndroidPlayer";
            json.Append(",\"ID\":").Append(Quote(id));
            json.Append(",\"nickName\":").Append(Quote(name));
            json.Append(",\"platform\":").Append(Quote("Android"));
            json.Append(",\"headIcon\":").Append(Quote(""));
        }
        else json.Append(",\"msg\":").Append(Quote("login failed"));
        json.Append('}');
        Engine.SendMessageLater("SDKManager", "OnLoginResult", json.ToString());
    }

    static readonly ConditionalWeakTable<AndroidJavaObject, Dictionary<object, object>> maps =
        new ConditionalWeakTable<AndroidJavaObject, Dictionary<object, object>>();

    static object HashMap(AndroidJavaObject obj, string method, object[] args)
    {
        var map = maps.GetValue(obj, o => new Dictionary<object, object>());
        switch (method)
        {
            case "put":
                map.TryGetValue(args[0], out var previous);
                map[args[0]] = args[1];
                return previous;
            default:
                return null;
        }
    }

    static string Quote(string s)
    {
        var sb = new StringBuilder("\"");
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.Append('"').ToString();
    }
}
