/*
 * Runs the game against the local server, then checks the client's output, the printed screens and
 * the server's log and player files. Seed writes the server's player and record files, so it must
 * be called before WithServer starts the server. Call opens a second TCP client that frames each
 * message with a four-byte big-endian length and reads replies framed the same way, so a test can
 * act as another player.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The jobs of the server connection, played from the start with the host and the server stand-in.</summary>
public class NetworkJobsTests
{
    const string Me = "YK_standin-device-0001";
    /// <summary>The login comes 5 s after the connect, which takes real time: a screen each second from 5 s to 14 s.</summary>
    static readonly string Watch = "wait 4" + string.Concat(System.Linq.Enumerable.Repeat("\nwait 1\nscreen", 10));

    static string LastScreen(string output) { return output.Substring(output.LastIndexOf("== screen ==")); }

    static string ServerLog(Game g) { return File.ReadAllText(Path.Combine(g.Save, "server", "server.log")); }

    /// <summary>Seeds the server's state before it starts: a player who signed in today, and level records.</summary>
    static void Seed(Game g, int diamonds, string records)
    {
        Directory.CreateDirectory(Path.Combine(g.Save, "server", "players"));
        File.WriteAllText(Path.Combine(g.Save, "server", "players", Me + ".json"),
            "{\"id\":\"" + Me + "\",\"name\":\"Me\",\"diamonds\":" + diamonds + ",\"lastSignInDay\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"}");
        File.WriteAllText(Path.Combine(g.Save, "server", "records.json"), records);
    }

    /// <summary>Another client of the server: sends the messages one by one, returns the last reply.</summary>
    static JsonObject Call(params string[] messages)
    {
        using var tcp = new TcpClient("127.0.0.1", Game.ServerPort);
        var stream = tcp.GetStream();
        JsonNode reply = null;
        foreach (string message in messages)
        {
            byte[] body = Encoding.UTF8.GetBytes(message);
            // The length prefix goes most significant byte first, so a 300-byte body is sent as 0,
            // 0, 1, 44.
            stream.Write(new[] { (byte)(body.Length >> 24), (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length });
            stream.Write(body);
            var head = new byte[4];
            stream.ReadExactly(head);
            var answer = new byte[head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]];
            stream.ReadExactly(answer);
            // Only the last reply is kept. Earlier messages are sent for their effect on the
            // server.
            reply = JsonNode.Parse(answer);
        }
        return reply.AsObject();
    }

    [Fact]
    public void Job1_GuestLoginShowsTheServersPlayerAndComesBack()
    {
        using var g = new Game().WithServer();
        string first = g.Play(Watch);
        Assert.Contains("TouristLogin", first);
        // A new guest starts with 100 diamonds.
        Assert.Contains("Login: " + Me + " Guest0001 diamonds 100", first);
        Assert.Contains("Text \"Logged in\"", first);
        Assert.Contains("Top/Name \"Guest0001\"", LastScreen(first));
        Assert.Contains("Top/Diamonds \"100\"", LastScreen(first));
        foreach (string fetched in new[] { "0x10 ok", "0x20 ok", "0x21 ok", "0x22 ok" }) Assert.Contains(fetched, ServerLog(g));
        // The second Play reuses the same save, so the guest logs in again instead of registering.
        string second = g.Play("wait 14");
        Assert.Contains("Login: " + Me + " Guest0001 diamonds 110", second);      // with the first day's sign-in
        Assert.DoesNotContain("RoleReg", second);
    }

    [Fact]
    public void Job2_WithoutTheServerTheGameGoesOnOffline()
    {
        using var g = new Game();
        string output = g.Play("wait 14\nclick Modes/Level\nwait 1\nscreen");
        Assert.Contains("NetworkManager: FaildToConnect", output);
        Assert.DoesNotContain("TouristLogin", output);
        Assert.Contains("Please connect to the server first", output);
    }

    [Fact]
    public void Job3_DailySignInOnceADay()
    {
        using var g = new Game().WithServer();
        string first = g.Play("wait 14\nscreen\nclick SignInWindow/Panel/Close\nwait 5\nscreen");
        // The sign-in reward of 10 takes the new guest from 100 to 110, and the next start shows
        // no sign-in window.
        Assert.Contains("Panel/Content/Diamonds/Num \"10\"", first);
        Assert.Contains("0x27 ok", ServerLog(g));
        string closed = LastScreen(first);
        Assert.DoesNotContain("[SignInWindow]", closed);
        Assert.Contains("Top/Diamonds \"110\"", closed);
        string second = g.Play("wait 14\nscreen");
        Assert.DoesNotContain("[SignInWindow]", second);
        Assert.Contains("Top/Diamonds \"110\"", second);
    }

    [Fact]
    public void Job4_StaminaShopBuysThroughTheServer()
    {
        using var g = new Game();
        Seed(g, 15, "{}");
        g.WithServer();
        string look = string.Concat(System.Linq.Enumerable.Repeat("\nwait 0.5\nscreen", 6));
        // The first purchase costs 10 of the 15 diamonds. After 2 s the same item is tried again
        // with 5 left and is refused.
        string output = g.Play("wait 14\nclick Top/Stamina\nwait 1\nclick Panel/Items/Item(Clone)[0]\nclick Panel/OK" + look
            + "\nwait 2\nclick Panel/Items/Item(Clone)[0]\nclick Panel/OK\nwait 0.5\nscreen");
        // The output is cut before the last screen, so LastScreen(bought) is the final screen of
        // the first purchase.
        string bought = output.Substring(0, output.LastIndexOf("== screen =="));
        Assert.Contains("You got 5 stamina", bought);
        Assert.Contains("Top/Diamonds \"5\"", LastScreen(bought));
        Assert.Contains("Top/Stamina [button] \"15\"", LastScreen(bought));
        Assert.Contains("Not enough diamonds", LastScreen(output));
        Assert.Contains("\"diamonds\": 5,", File.ReadAllText(Path.Combine(g.Save, "server", "players", Me + ".json")));
    }

    [Fact]
    public void Job6_PushedRewardAndRankingChange()
    {
        using var g = new Game();
        // Me holds level 4 of map type 0 in 9000. The Rival's pass below, in 7000, beats it.
        Seed(g, 50, "{\"0:4\":{\"time\":9000,\"holder\":\"" + Me + "\"}}");
        g.WithServer();
        // As the Rival, message 1 logs in and message 51 reports the pass, whose reply carries an
        // award of 5.
        Assert.Equal(5, (int)Call("{\"MC\":1,\"ID\":\"Rival\",\"nickName\":\"Rival\"}",
            "{\"MC\":51,\"mapType\":0,\"level\":{\"levelID\":4,\"isPass\":true,\"useTime\":7000}}")["award"]);
        // Message 80 pushes 20 diamonds to Me before the game starts, so the client gets them on
        // login: 50 + 20 = 70.
        Assert.Equal(0, (int)Call("{\"MC\":80,\"ID\":\"" + Me + "\",\"award\":20}")["result"]);
        string output = g.Play(Watch);
        Assert.Contains("DiamondRewards: 20", output);
        Assert.Contains("You got 20 diamonds", output);
        Assert.Contains("Top/Diamonds \"70\"", LastScreen(output));
        Assert.Contains("RankingChangeNotice: Rival level 4", output);
        Assert.Contains("[RankingChangeNoticeWindow]", output);
    }

    [Fact]
    public void Job7_QuitLogsOutStopsTheHeartbeatAndCloses()
    {
        using var g = new Game().WithServer();
        string output = g.Play("wait 14");
        // The heartbeat stop must be logged before the connection close.
        Assert.InRange(output.IndexOf("Heartbeat stopped"), 0, output.IndexOf("NetworkManager: connection closed"));
        string[] log = ServerLog(g).TrimEnd().Split('\n');
        Assert.Contains(log, line => line.EndsWith(Me + " 0x04 ok"));
        // The server's last two log lines are Me's 0x02 request and the close.
        Assert.EndsWith(Me + " 0x02 ok", log[log.Length - 2]);
        Assert.EndsWith("- closed", log[log.Length - 1]);
    }
}
