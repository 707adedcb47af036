using System;
using System.Collections.Generic;
using System.Globalization;
using GALMETOR;

/// <summary>
/// Base of the message controllers: sends a message to the game server. A message is a JSON
/// object whose message code is under "MC"; a reply carries the code of its request and a
/// "result" (0 is success), a pushed message has a code of its own. NetworkManager hands every
/// received message whose code is in MessageCodes to this controller, on the main thread.
/// </summary>
public class NetWorkSendReceiveBase {
    /// <summary>
    /// Callbacks waiting for a reply, first sent first answered, by message code.
    /// </summary>
    readonly Dictionary<int, Queue<Action<Dictionary<string, object>>>> waitReplies = new Dictionary<int, Queue<Action<Dictionary<string, object>>>>();

    /// <summary>
    /// The codes of the replies and pushed messages that this controller receives.
    /// </summary>
    public virtual int[] MessageCodes {
        get { return new int[0]; }
    }

    public void SendMessage(Dictionary<string, object> message) {
        NetworkManager.Instance.Send(message);
    }

    /// <summary>
    /// Sends a request; onReply gets its reply, or null at once when the game is offline (and
    /// later when the connection is lost before the reply).
    /// </summary>
    protected void Request(Dictionary<string, object> message, Action<Dictionary<string, object>> onReply) {
        if (!NetworkManager.Instance.Send(message)) {
            onReply(null);
            return;
        }
        int code = GetInt(message, "MC");
        Queue<Action<Dictionary<string, object>>> queue;
        if (!waitReplies.TryGetValue(code, out queue)) {
            queue = new Queue<Action<Dictionary<string, object>>>();
            waitReplies.Add(code, queue);
        }
        queue.Enqueue(onReply);
    }

    /// <summary>
    /// A received message with one of MessageCodes: the reply of the oldest waiting request of its
    /// code, otherwise a pushed message.
    /// </summary>
    public void Receive(Dictionary<string, object> message) {
        Queue<Action<Dictionary<string, object>>> queue;
        if (waitReplies.TryGetValue(GetInt(message, "MC"), out queue) && queue.Count > 0) {
            queue.Dequeue()(message);
        } else {
            OnPush(message);
        }
    }

    /// <summary>
    /// The connection is gone: every waiting request gets null.
    /// </summary>
    public void FailWaitingReplies() {
        foreach (Queue<Action<Dictionary<string, object>>> queue in new List<Queue<Action<Dictionary<string, object>>>>(waitReplies.Values)) {
            while (queue.Count > 0) {
                queue.Dequeue()(null);
            }
        }
    }

    /// <summary>
    /// A message of this controller's codes that no request waits for.
    /// </summary>
    protected virtual void OnPush(Dictionary<string, object> message) {
    }

    #region 消息读写
    /// <summary>
    /// A message: its code, then names and values in turn.
    /// </summary>
    public static Dictionary<string, object> NewMessage(int code, params object[] namesAndValues) {
        Dictionary<string, object> message = new Dictionary<string, object>();
        message.Add("MC", code);
        for (int i = 0; i + 1 < namesAndValues.Length; i += 2) {
            message[(string)namesAndValues[i]] = namesAndValues[i + 1];
        }
        return message;
    }

    /// <summary>
    /// Takes the player's diamonds from a reply that carries them, and tells the windows; false
    /// when it has none (no answer).
    /// </summary>
    public static bool TakeServerDiamonds(Dictionary<string, object> reply) {
        if (reply == null || !reply.ContainsKey("diamond")) {
            return false;
        }
        UserData.DiamondNumber = GetInt(reply, "diamond");
        GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
        return true;
    }

    /// <summary>
    /// A reply that the server accepted.
    /// </summary>
    public static bool IsOK(Dictionary<string, object> reply) {
        return reply != null && GetInt(reply, "result", -1) == 0;
    }

    public static int GetInt(Dictionary<string, object> message, string name, int defaultValue = 0) {
        object value;
        if (message == null || !message.TryGetValue(name, out value) || value == null) {
            return defaultValue;
        }
        return Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    public static bool GetBool(Dictionary<string, object> message, string name) {
        return GetInt(message, name) != 0;
    }

    public static string GetString(Dictionary<string, object> message, string name) {
        object value;
        if (message == null || !message.TryGetValue(name, out value) || value == null) {
            return string.Empty;
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static List<object> GetList(Dictionary<string, object> message, string name) {
        object value;
        if (message != null && message.TryGetValue(name, out value) && value is List<object>) {
            return (List<object>)value;
        }
        return new List<object>();
    }
    #endregion

    /// <summary>
    /// Sends the parts of this type unlocked here and unlocks here the ones that the server holds:
    /// the server keeps the union.
    /// </summary>
    protected void SyncUnlockedParts(int code, PlayerPartType type) {
        PlayerPartUnlockDataController parts = Singleton<PlayerPartUnlockDataController>.Instance;
        Request(NewMessage(code, "ids", parts.GetUnlockList(type)), (reply) => {
            if (!IsOK(reply)) {
                return;
            }
            foreach (object id in GetList(reply, "ids")) {
                parts.Unlock(type, Convert.ToInt32(id, CultureInfo.InvariantCulture));
            }
        });
    }
}
