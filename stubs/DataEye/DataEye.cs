// Stand-in for the DataEye analytics SDK (DCEvent, DCAgent, DCCoin): each call is written as one
// log line; dicToMap builds the java.util.HashMap that the Java side takes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class DCEvent
{
    public static void onEvent(string eventId)
    {
        Debug.Log("[DataEye] onEvent " + eventId);
    }

    /// <summary>A Java HashMap holding the dictionary's entries.</summary>
    public static AndroidJavaObject dicToMap(Dictionary<string, string> dictionary)
    {
        Debug.Log("[DataEye] dicToMap " + (dictionary == null ? "null" : string.Join(" ", dictionary.Select(p => p.Key + "=" + p.Value))));
        var map = new AndroidJavaObject("java.util.HashMap");
        if (dictionary != null)
            foreach (var pair in dictionary) map.Call("put", pair.Key, pair.Value);
        return map;
    }
}

public static class DCAgent
{
    /// <summary>Sends what is left before the app exits.</summary>
    public static void onKillProcessOrExit()
    {
        Debug.Log("[DataEye] onKillProcessOrExit");
    }
}

public static class DCCoin
{
    public static void gain(string reason, string coinType, int gain, int total)
    {
        Debug.Log("[DataEye] coin gain reason=" + reason + " type=" + coinType + " gain=" + gain + " total=" + total);
    }

    public static void lost(string reason, string coinType, int lost, int total)
    {
        Debug.Log("[DataEye] coin lost reason=" + reason + " type=" + coinType + " lost=" + lost + " total=" + total);
    }
}
