using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using GALMETOR.MiniJSON;

namespace GALMETOR {
    /// <summary>
    /// TCP client of the game server. Each kind of message has one controller object (a
    /// NetWorkSendReceiveBase), reached through GetMessageController.
    /// A message on the wire: 4 bytes of length (big-endian), then the JSON text in UTF-8.
    /// The connect and the receive run on a background thread, which only puts what it gets in a
    /// locked inbox; Update (main thread, every frame, from NetworkMessagePump) takes it out, sets
    /// networkState and hands each message to the controller that owns its code.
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

        /// <summary>
        /// Codes of the inbox entries that the receive thread adds about the connection itself.
        /// </summary>
        const int ConnectedCode = -1, LostCode = -2;

        public NetworkState networkState;

        readonly Dictionary<Type, NetWorkSendReceiveBase> controllers = new Dictionary<Type, NetWorkSendReceiveBase>();
        readonly Dictionary<int, NetWorkSendReceiveBase> codeOwners = new Dictionary<int, NetWorkSendReceiveBase>();
        readonly List<Dictionary<string, object>> inbox = new List<Dictionary<string, object>>();
        readonly object sendLock = new object();
        TcpClient client;
        NetworkStream stream;
        Thread receiveThread;
        bool closing;

        /// <summary>
        /// Connects to the server endpoint of the given type.
        /// </summary>
        public void Initialize(IPEndPortType endPortType) {
            if (GameObject.Find("NetworkManager") == null) {
                GameObject pump = new GameObject("NetworkManager");
                pump.AddComponent<NetworkMessagePump>();
                UnityEngine.Object.DontDestroyOnLoad(pump);
            }
            CloseConnect();
            string host;
            int port;
            GetEndPoint(endPortType, out host, out port);
            lock (sendLock) {
                closing = false;
            }
            networkState = NetworkState.connecting;
            Debug.Log("NetworkManager: connecting to " + host + ":" + port);
            receiveThread = new Thread(() => ConnectAndReceive(host, port));
            receiveThread.IsBackground = true;
            receiveThread.Start();
        }

        static void GetEndPoint(IPEndPortType endPortType, out string host, out int port) {
            switch (endPortType) {
                default:        // IPEndPortType.LocalHost
                    host = "127.0.0.1";
                    port = 7777;
                    break;
            }
        }

        /// <summary>
        /// Stops the connection: no more sends, the server sees the end of the stream.
        /// </summary>
        public void CloseConnect() {
            TcpClient closed;
            lock (sendLock) {
                closing = true;
                closed = client;
                client = null;
                stream = null;
            }
            if (closed != null) {
                try {
                    closed.Client.Shutdown(SocketShutdown.Send);
                } catch (Exception) {
                }
                // the receive thread ends when the server closes its side
                if (receiveThread != null && !receiveThread.Join(1000)) {
                    Debug.Log("NetworkManager: the server did not close its side");
                }
                closed.Close();
                Debug.Log("NetworkManager: connection closed");
            }
            if (networkState == NetworkState.ConnectSucess) {
                networkState = NetworkState.FaildToConnect;
            }
        }

        /// <summary>
        /// The controller of the messages of type T, created on first use.
        /// </summary>
        public T GetMessageController<T>() where T : NetWorkSendReceiveBase, new() {
            NetWorkSendReceiveBase controller;
            if (!controllers.TryGetValue(typeof(T), out controller)) {
                controller = new T();
                controllers.Add(typeof(T), controller);
                foreach (int code in controller.MessageCodes) {
                    codeOwners[code] = controller;
                }
            }
            return (T)controller;
        }

        /// <summary>
        /// Writes a message to the server; false when there is no connection.
        /// </summary>
        public bool Send(Dictionary<string, object> message) {
            byte[] body = Encoding.UTF8.GetBytes(Json.Serialize(message));
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            lock (sendLock) {
                if (stream == null || networkState != NetworkState.ConnectSucess) {
                    return false;
                }
                try {
                    stream.Write(frame, 0, frame.Length);
                    return true;
                } catch (Exception e) {
                    Debug.Log("NetworkManager: send failed: " + e.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Main thread, every frame: the messages received since the last frame go to their
        /// controllers; then the heartbeat.
        /// </summary>
        public void Update() {
            List<Dictionary<string, object>> received;
            lock (inbox) {
                received = new List<Dictionary<string, object>>(inbox);
                inbox.Clear();
            }
            foreach (Dictionary<string, object> message in received) {
                try {
                    Dispatch(message);
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
            HeartbeatMessageController.Instance.Tick();
        }

        /// <summary>
        /// Hands one received message to the controller that owns its code.
        /// </summary>
        public void Dispatch(Dictionary<string, object> message) {
            int code = NetWorkSendReceiveBase.GetInt(message, "MC");
            if (code == ConnectedCode) {
                networkState = NetworkState.ConnectSucess;
                Debug.Log("NetworkManager: ConnectSucess");
                GlobalEvent.DispatchEvent(NetworkEvent.ConnectSuccess);
            } else if (code == LostCode) {
                networkState = NetworkState.FaildToConnect;
                Debug.Log("NetworkManager: FaildToConnect");
                foreach (NetWorkSendReceiveBase controller in new List<NetWorkSendReceiveBase>(controllers.Values)) {
                    controller.FailWaitingReplies();
                }
            } else {
                NetWorkSendReceiveBase owner;
                if (codeOwners.TryGetValue(code, out owner)) {
                    owner.Receive(message);
                } else {
                    Debug.Log("NetworkManager: no controller for message 0x" + code.ToString("x2"));
                }
            }
        }

        #region 接收线程
        void Post(Dictionary<string, object> message) {
            lock (inbox) {
                inbox.Add(message);
            }
        }

        void ConnectAndReceive(string host, int port) {
            TcpClient tcp = new TcpClient();
            try {
                if (!tcp.ConnectAsync(host, port).Wait(5000)) {
                    throw new TimeoutException();
                }
            } catch (Exception) {
                tcp.Close();
                Post(NetWorkSendReceiveBase.NewMessage(LostCode));
                return;
            }
            NetworkStream tcpStream = tcp.GetStream();
            lock (sendLock) {
                if (closing) {
                    tcp.Close();
                    return;
                }
                client = tcp;
                stream = tcpStream;
            }
            Post(NetWorkSendReceiveBase.NewMessage(ConnectedCode));
            try {
                Dictionary<string, object> message;
                while ((message = ReadMessage(tcpStream)) != null) {
                    Post(message);
                }
            } catch (Exception) {
                // the connection is gone
            }
            lock (sendLock) {
                if (closing) {
                    return;
                }
                client = null;
                stream = null;
            }
            tcp.Close();
            Post(NetWorkSendReceiveBase.NewMessage(LostCode));
        }

        /// <summary>
        /// The next message, or null at the end of the stream.
        /// </summary>
        static Dictionary<string, object> ReadMessage(Stream input) {
            byte[] head = new byte[4];
            if (!ReadFully(input, head)) {
                return null;
            }
            int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            byte[] body = new byte[length];
            if (!ReadFully(input, body)) {
                return null;
            }
            Dictionary<string, object> message = Json.Deserialize(Encoding.UTF8.GetString(body)) as Dictionary<string, object>;
            if (message == null) {
                throw new IOException("a message that is not a JSON object");
            }
            return message;
        }

        static bool ReadFully(Stream input, byte[] buffer) {
            int done = 0;
            while (done < buffer.Length) {
                int n = input.Read(buffer, done, buffer.Length - done);
                if (n <= 0) {
                    return false;
                }
                done += n;
            }
            return true;
        }
        #endregion
    }
}
