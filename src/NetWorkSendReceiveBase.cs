using System.Collections.Generic;

/// <summary>
/// Base of the message controllers: sends a message to the game server. A message is a JSON
/// object whose message code is under "MC".
/// </summary>
public class NetWorkSendReceiveBase {
    public void SendMessage(Dictionary<string, object> message) {
    }
}
