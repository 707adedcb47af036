/// <summary>
/// Ids of the network events sent through GlobalEvent.
/// </summary>
public enum NetworkEvent {
    ConnectSuccess,
}
