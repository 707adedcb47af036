/// <summary>
/// Which game server endpoint NetworkManager connects to; chosen by the setting "IPEndPortType".
/// </summary>
public enum IPEndPortType {
    LocalHost,      // 127.0.0.1:7777, the game server on this machine
}
