// Stand-in for the game's server: listens on 127.0.0.1 at the port given as its first argument.
using System;
using System.Net;
using System.Net.Sockets;

static class Program
{
    static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 7777;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("GameServer listening on 127.0.0.1:" + port);
        while (true) listener.AcceptTcpClient().Close();
    }
}
