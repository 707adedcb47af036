// Stand-in for the game's server: listens on 127.0.0.1 at the port given as its first argument and
// keeps its state in the folder given as its second (see README, "Game server").
// A message on the wire: 4 bytes of length (big-endian), then a JSON object in UTF-8.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7777;
            var logic = new ServerLogic(args.Length > 1 ? args[1] : "server-state");
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("GameServer listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(logic, client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>One connection: its messages are handled one at a time, all connections under one lock.</summary>
        static void Serve(ServerLogic logic, TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            var session = new Session();
            session.Send = message =>
            {
                byte[] body = Encoding.UTF8.GetBytes(message.ToJsonString());
                byte[] frame = new byte[4 + body.Length];
                frame[0] = (byte)(body.Length >> 24); frame[1] = (byte)(body.Length >> 16); frame[2] = (byte)(body.Length >> 8); frame[3] = (byte)body.Length;
                body.CopyTo(frame, 4);
                lock (session) try { stream.Write(frame); } catch (IOException) { } catch (ObjectDisposedException) { }
            };
            lock (logic) logic.Log("connected");
            try
            {
                var head = new byte[4];
                while (ReadFully(stream, head))
                {
                    int length = head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3];
                    if (length < 0 || length > 1 << 20) break;
                    var body = new byte[length];
                    if (!ReadFully(stream, body)) break;
                    if (JsonNode.Parse(body) is not JsonObject message) break;
                    lock (logic) logic.Handle(session, message);
                }
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is InvalidOperationException)
            {
                lock (logic) logic.Log("dropped: " + e.Message);
            }
            finally
            {
                lock (logic) logic.Closed(session);
                lock (session) client.Close();
            }
        }

        static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int done = 0, n; done < buffer.Length; done += n)
                if ((n = stream.Read(buffer, done, buffer.Length - done)) <= 0) return false;
            return true;
        }
    }

    /// <summary>A connection: the player logged in on it (null before login) and how to write to it.</summary>
    public class Session
    {
        public string PlayerId;
        public Action<JsonObject> Send;
    }
}
