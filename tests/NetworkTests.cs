/*
 * Tests the network client in two ways: first with no connection at all, then against the local
 * game server. EchoNet is the smallest possible message controller. It claims code 0x7E, records
 * each pushed message's "n" field and sends one request type. The server test writes a player file
 * and a records file into the save's server folder before the server starts. It then connects,
 * logs in and sends several diamond-spending requests. Pump drives the client by calling
 * NetworkManager.Update until a condition holds or five seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GALMETOR;
using GALMETOR.MiniJSON;
using Xunit;

/// <summary>The network client, alone and with the game server stand-in.</summary>
public class NetworkTests
{
    public class EchoNet : NetWorkSendReceiveBase
    {
        /// <summary>
        /// Holds only the "n" value of each push, in arrival order, so a test can compare the whole
        /// sequence with one assertion.
        /// </summary>
        public readonly List<object> pushes = new List<object>();
        /// <summary>
        /// The only code this controller claims; the routing test sends 0x7F next to it to show
        /// that an unclaimed code reaches no controller.
        /// </summary>
        public override int[] MessageCodes { get { return new[] { 0x7E }; } }
        protected override void OnPush(Dictionary<string, object> message) { pushes.Add(message["n"]); }
        /// <summary>
        /// Builds an empty message of code 0x7E and hands the reply to onReply.
        /// </summary>
        public void Ask(Action<Dictionary<string, object>> onReply) { Request(NewMessage(0x7E), onReply); }
    }

    [Fact]
    public void JsonRoundTripsNestedValues()
    {
        string text = "{\"a\":[1,-2.5,\"x\\\"y\\n\\u00e9\",true,null,{\"b\":[]}],\"c\":{},\"d\":12345678901}";
        var value = (Dictionary<string, object>)Json.Deserialize(text);
        var list = (List<object>)value["a"];
        // Whole numbers come back as long, so the expected values are 1L and 12345678901L rather
        // than int.
        Assert.Equal(1L, list[0]);
        Assert.Equal(-2.5, list[1]);
        Assert.Equal("x\"y\né", list[2]);
        Assert.Equal(true, list[3]);
        Assert.Null(list[4]);
        Assert.Empty((List<object>)((Dictionary<string, object>)list[5])["b"]);
        Assert.Equal(12345678901L, value["d"]);
        Assert.Equal(text.Replace("\\u00e9", "é"), Json.Serialize(value));
        // A truncated document gives null instead of throwing.
        Assert.Null(Json.Deserialize("{\"a\":"));
    }

    [Fact]
    public void MessagesGoToTheControllerOfTheirCode()
    {
        // There is one controller per type: asking for it twice returns the same instance.
        var echo = NetworkManager.Instance.GetMessageController<EchoNet>();
        Assert.Same(echo, NetworkManager.Instance.GetMessageController<EchoNet>());
        NetworkManager.Instance.Dispatch(NetWorkSendReceiveBase.NewMessage(0x7E, "n", 7L));
        NetworkManager.Instance.Dispatch(NetWorkSendReceiveBase.NewMessage(0x7F, "n", 8L));
        Assert.Equal(new object[] { 7L }, echo.pushes);
        // reply starts non-null, so the Assert.Null below proves the callback really ran,
        // synchronously, with null.
        Dictionary<string, object> reply = new Dictionary<string, object>();
        echo.Ask(r => reply = r);           // not connected: answered at once, with null
        Assert.Null(reply);
    }

    /// <summary>
    /// Polls every 5 ms for at most 5000 ms; on time-out it returns silently, so the caller's next
    /// assertion is what reports the failure.
    /// </summary>
    static void Pump(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            NetworkManager.Instance.Update();
            Thread.Sleep(5);
        }
    }

    /// <summary>Job 5: revive, level unlock and level result with its record award, through the server.</summary>
    [Fact]
    public void Job5_DiamondSpendsReachTheServerAndComeBack()
    {
        using var g = new Game();
        string players = Path.Combine(g.Save, "server", "players");
        Directory.CreateDirectory(players);
        // lastSignInDay is today, so logging in adds no daily reward and the balance checked after
        // login is exactly 30.
        File.WriteAllText(Path.Combine(players, "T5.json"), "{\"id\":\"T5\",\"name\":\"Five\",\"diamonds\":30,\"lastSignInDay\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"}");
        // Another player holds level 0:2 at 5000; the run sent below takes 3000, beats it, and
        // earns the award of 5.
        File.WriteAllText(Path.Combine(g.Save, "server", "records.json"), "{\"0:2\":{\"time\":5000,\"holder\":\"Rival\"}}");
        g.WithServer();
        var net = NetworkManager.Instance;
        net.Initialize(IPEndPortType.LocalHost);
        Pump(() => net.networkState != NetworkState.connecting);
        Assert.Equal(NetworkState.ConnectSucess, net.networkState);
        // The flag is static, so it is reset here or an earlier login would end the wait at once.
        UserData.IsLoginSucess = false;
        net.GetMessageController<LoginMessageNet>().Login(new Dictionary<string, object> { { "ID", "T5" }, { "platform", "YK" } });
        Pump(() => UserData.IsLoginSucess);
        Assert.Equal(30, UserData.DiamondNumber);

        bool revived = false, refreshed = false;
        int award = -1;
        net.GetMessageController<ResurgenceNet>().SendResurgenceMessage(20, () => revived = true);
        net.GetMessageController<PlayerLevelDataNet>().PlayerUnlockLevel(3, 10);
        net.GetMessageController<GameLevelSettlementNet>().SendLevelData(LevelMapType.TraditionalForest,
            new LevelData { levelID = 2, isPass = true, useTime = 3000, getStarNum = 3 }, a => award = a);
        // Balance before this request: 30 − 20 for the revive − 10 for the unlock + 5 for the
        // award = 5, which is below 20, so the server refuses.
        net.GetMessageController<ResurgenceNet>().SendResurgenceMessage(20, null);    // 5 left: refused
        // Pump waits on this callback because it is the last request sent.
        net.GetMessageController<LoginMessageNet>().GetPlayerInfo(() => refreshed = true);
        Pump(() => refreshed);
        Assert.True(revived);
        Assert.Equal(5, award);
        Assert.Equal(30 - 20 - 10 + 5, UserData.DiamondNumber);
        net.CloseConnect();
        // The server logs the refusal with the player id and message code 0x32.
        Assert.Contains("T5 0x32 not enough diamonds", File.ReadAllText(Path.Combine(g.Save, "server", "server.log")));
    }
}
