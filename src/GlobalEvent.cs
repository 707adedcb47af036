/*
 * Keeps one multicast delegate for each event key. AddEvent chains a handler on, and RemoveEvent
 * takes it off, dropping the key once no handler is left. DispatchEvent calls the chain in the
 * order the handlers were added. Adding the same handler twice makes it run twice.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events keyed by any enum value (EventEnum, NetworkEvent...). A handler gets the
/// dispatched values as one object array.
/// </summary>
public static class GlobalEvent {
    static Dictionary<Enum, Action<object[]>> eventDic = new Dictionary<Enum, Action<object[]>>();

    public static void AddEvent(Enum type, Action<object[]> handle) {
        Action<object[]> old;
        if (eventDic.TryGetValue(type, out old)) {
            eventDic[type] = old + handle;
        } else {
            eventDic[type] = handle;
        }
    }

    public static void RemoveEvent(Enum type, Action<object[]> handle) {
        Action<object[]> old;
        if (eventDic.TryGetValue(type, out old)) {
            old -= handle;
            if (old == null) {
                eventDic.Remove(type);
            } else {
                eventDic[type] = old;
            }
        }
    }

    public static void DispatchEvent(Enum type, params object[] args) {
        Action<object[]> handle;
        if (eventDic.TryGetValue(type, out handle) && handle != null) {
            // An explicit null args array reaches handlers as an empty array.
            handle(args ?? new object[0]);
        }
    }
}
