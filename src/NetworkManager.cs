namespace GALMETOR {
    /// <summary>
    /// TCP client of the game server. Each kind of message has one controller object (a
    /// NetWorkSendReceiveBase), reached through GetMessageController.
    /// </summary>
    public class NetworkManager {
        static NetworkManager instance = null;

        public static NetworkManager Instance {
            get {
                if (instance == null) {
                    instance = new NetworkManager();
                }
                return instance;
            }
        }

        public NetworkState networkState;

        /// <summary>
        /// Connects to the server endpoint of the given type.
        /// </summary>
        public void Initialize(IPEndPortType endPortType) {
        }

        public void CloseConnect() {
        }

        /// <summary>
        /// The controller of the messages of type T, created on first use.
        /// </summary>
        public T GetMessageController<T>() where T : NetWorkSendReceiveBase, new() {
            return null;
        }
    }
}
