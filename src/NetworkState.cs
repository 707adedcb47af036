namespace GALMETOR {
    /// <summary>
    /// Connection state of NetworkManager.
    /// </summary>
    public enum NetworkState {
        connecting,
        ConnectSucess,
        FaildToConnect,
    }
}
