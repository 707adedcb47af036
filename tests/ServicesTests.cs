/*
 * Drives the outside services through the game: ads, the diamond store, platform logins, sharing,
 * friends, analytics and error reports, and screen recording. Most tests play a script against a
 * server of their own. WithSetting picks the login type, and Config lets a test edit a JSON file
 * in the save's copy of the game data before it starts. Screens and Count cut the output into
 * dumps and count the times a text appears. InProcess instead builds the game's objects in this
 * process: it initializes the engine, registers the Android plugins and connects. It waits for the
 * connection, runs the body, then closes the connection and destroys all open windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using cn.sharesdk.unity3d;
using GALMETOR;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The outside services: ads, diamond store, platform logins, sharing, friends, reports, recording.</summary>
public class ServicesTests
{
    /// <summary>
    /// Waits for login, then closes the sign-in panel before the main menu is used.
    /// </summary>
    const string Login = "click OneButton\nwait 14\nclick Panel/Close\nwait 1\n";
    /// <summary>
    /// Plays level 0 to its end point with eight rope cycles, then waits for the result window.
    /// </summary>
    static readonly string Pass = "click Modes/Level\nwait 2\nclick Play\nwait 2\n" + string.Concat(Enumerable.Repeat("down Forward\nwait 0.6\nup Forward\nwait 0.3\n", 8)) + "wait 5\n";
    // a player of its own: other games may use the server's port
    readonly string dev = "sv" + Guid.NewGuid().ToString("N").Substring(0, 8);

    string Play(Game g, string script) { return g.Play(script, "--device " + dev); }
    /// <summary>
    /// Drops the text before the first marker; each part keeps its own "== end ==" and whatever
    /// follows it.
    /// </summary>
    static string[] Screens(string o) { return o.Split("== screen ==")[1..]; }
    static int Count(string o, string part) { return o.Split(part).Length - 1; }
    /// <summary>
    /// Points into the save's own copy of the config files, so a test can change one without
    /// touching the game data.
    /// </summary>
    static string Config(Game g, string file) { return Path.Combine(g.Save, "data", "Resources", "Config", file); }

    [Fact]
    public void Job1_AdRewardsThenCoolsDownRefusingTaps()
    {
        using var g = new Game().WithSetting("SDKLoginType", "-1").WithServer();
        // Cuts the ad cool-down from 300 to 20 seconds so the test can wait it out.
        File.WriteAllText(Config(g, "GameValueConfig.json"), File.ReadAllText(Config(g, "GameValueConfig.json")).Replace("CoodingTime\",\"value\":300", "CoodingTime\",\"value\":20"));
        // The second tap at 0.5 s falls inside the cool-down. The dump at 1.7 s still shows
        // "00:1x" left; the last dump, about 22 s in, shows the ad free again.
        string o = Play(g, Login + "click AD\nwait 0.5\nclick AD\nwait 1.2\nscreen\nclick AD\nwait 3\nscreen\nwait 18\nscreen");
        string[] s = Screens(o);
        // 110 after the daily sign-in, plus 5 for the ad, gives 115.
        foreach (string part in new[] { "Text \"You got 5 diamonds\"", "Top/Diamonds \"115\"", "AD/Text \"00:1" }) Assert.Contains(part, s[0]);
        Assert.Contains("isCooding ad", o); // the tap in the cool-down plays nothing
        Assert.Contains("Top/Diamonds \"115\"", s[1]);
        Assert.Contains("AD/Text \"free\"", s[2]);
    }

    [Fact]
    public void Job2_StoreShowsPricesAndNotPaidKeepsDiamonds()
    {
        using var g = new Game().WithSetting("SDKLoginType", "1").WithServer();
        const string close = "click DiamondStoreWindow/Close\nwait 1\n";
        string o = Play(g, Login + "click DiamondShop\nwait 1\nclick diamond_300\nwait 1\nscreen\n" + close + "click Modes/Level\nwait 2\nclick DiamondShop\nwait 1\nscreen\n"
            + close + "click Play\nwait 2\ndown Forward\nwait 0.3\nup Forward\nwait 6\nclick DiamondShop\nwait 1\nscreen");
        string[] s = Screens(o);
        Assert.Contains("GetSkuDetailsCallBack {\"errorCode\":0", o);
        // A pay callback with a non-zero error code leaves the balance at 110 and shows the
        // not-paid hint.
        Assert.Contains("PayCallBack {\"errorCode\":3", o);
        foreach (string part in new[] { "diamond_300/Price \"$4.99\"", "Text \"Not paid: your diamonds are unchanged\"", "Top/Diamonds \"110\"" }) Assert.Contains(part, s[0]);
        // The store opened from the level window and from the death window each shows its own item
        // and price.
        Assert.Contains("diamond_60/Price \"$0.99\"", s[1]);
        Assert.Contains("[DeathAndResurgenceWindow]", s[2]);
        Assert.Contains("diamond_980/Price \"$14.99\"", s[2]);
    }

    [Fact]
    public void Job3_PlatformLoginAtStart()
    {
        using var g = new Game().WithSetting("SDKLoginType", "0").WithServer();
        string o = Play(g, "wait 14");
        // Setting 0 logs in through the platform player and stores its platform in PlayerPrefs;
        // setting 1 on the same save takes the other login and store path.
        Assert.Contains("Login: GC_g1001 PlayGamesPlayer", o);
        Assert.Contains("\"platform\":\"GC\"", File.ReadAllText(Path.Combine(g.Save, "PlayerPrefs.json")));
        o = Play(g.WithSetting("SDKLoginType", "1"), "wait 3");
        Assert.Contains("[InTouch] LoginCallBack 0", o);
        Assert.Contains("[InTouch] GetSkuDetailsCallBack {\"errorCode\":0", o);
    }

    [Fact]
    public void Job4_ShareAfterPassedLevelRewardsOnceADay()
    {
        using var g = new Game().WithServer();
        string o = Play(g, Login + Pass + "click Share\nwait 1\nscreen\nclick QQ\nwait 1\nscreen\nwait 1\nclick Share\nwait 1\nclick WeChat\nwait 2");
        string[] s = Screens(o);
        Assert.Contains("WeChat [button]", s[0]);
        Assert.Contains("Text \"Shared\"", s[1]);
        // Both shares succeed, but the server below accepts the reward message 0x30 only once that
        // day.
        Assert.Equal(2, Count(o, "share successfully"));
        Assert.True(File.Exists(Path.Combine(g.Save, "screenshot.png")));
        string server = Path.Combine(g.Save, "server");
        Assert.Equal(1, Count(File.ReadAllText(Path.Combine(server, "server.log")), " 0x30 ok"));
        Assert.Contains("\"diamonds\": 120", File.ReadAllText(Path.Combine(server, "players", "YK_" + dev + ".json"))); // sign-in 10, record 5, share 5
    }

    static void Until(Func<bool> done)
    {
        // Steps the engine every 2 ms for at most 20 seconds, then asserts, so a time-out fails
        // right here.
        for (var end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(2)) Engine.Step();
        Assert.True(done());
    }

    /// <summary>The game's objects in this process, connected to the server; then its windows are destroyed.</summary>
    static void InProcess(Action body)
    {
        using var g = new Game().WithServer();
        // The engine must be initialized before the plugins are registered and the client
        // connects.
        Engine.Init(Game.Root, g.Save);
        AndroidPlugins.Register();
        NetworkManager.Instance.Initialize(IPEndPortType.LocalHost);
        try { Until(() => NetworkManager.Instance.networkState == NetworkState.ConnectSucess); body(); }
        finally
        {
            // Cleared in finally so a login code set by a body cannot leak into later tests.
            Environment.SetEnvironmentVariable("STANDIN_ANDROID_LOGIN_CODE", null);
            NetworkManager.Instance.CloseConnect();
            foreach (var w in UIManager.Instance.GetAllShowWindowInCache()) UIManager.Instance.DestroyWindow(w);
            // One more step so the destroyed windows are gone before the next test starts.
            Engine.Step();
        }
    }

    [Fact]
    public void Job5_AuthorizeLogsInAndFriendsFillTheWindow()
    {
        InProcess(() =>
        {
            var share = new GameObject("ShareSDKController").AddComponent<ShareSDKController>();
            share.Authorize(PlatformType.QQ, true);
            Until(() => UserData.ID == "QQ_20001");
            UIManager.Instance.OpenWindow<AddFriendWindow>();
            Until(() => UserInput.ScreenText().Contains("Item(Clone)[2]/Name \"SharePlayer Friend 3\""));
            // a share on another platform signs in there first; its handler goes once it has heard
            UserData.IsShared = true;   // the day's reward taken: no reward request outlives this test
            bool shared = false;
            GlobalEvent.AddEvent(EventEnum.ShareSuccess, a => shared = true);
            share.TryShareMessage("shot.png", "WeChat", GameModel.endlessModel);
            Until(() => shared);
            // After signing in on another platform to share, the auth handler must have exactly
            // one subscriber, not one more for each share.
            Assert.Single(share.GetComponent<ShareSDK>().authHandler.GetInvocationList());
        });
    }

    [Fact]
    public void Job6_AnalyticsReachTheirStandInsAndAnErrorOneReport()
    {
        using var g = new Game().WithSetting("SDKLoginType", "-1").WithServer();
        // Removing the store config makes opening the store raise the "No data file" error.
        File.Delete(Config(g, "DiamondStoreConfig.json"));
        string o = Play(g, Login + "click Modes/Level\nwait 2\nclick DiamondShop\nwait 1");
        foreach (string line in new[] { "LogEvent action=RoleLogin", "[EventStream] Track", "[DataEye] onEvent", "[Error] No data file" }) Assert.Contains(line, o);
        // The error is reported exactly once.
        Assert.Equal(1, Count(o, "BuglyReportException app="));
        Assert.Contains("name=Error message=No data file", o);
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is captured only around this call, then restored.
        Console.SetOut(log);
        DCTracking.setEffectPoint("levelPass", new Dictionary<string, string>()); // no caller in the game
        Console.SetOut(stdout);
        Assert.Contains("DCTracking.setEffectPoint(levelPass", log.ToString());
    }

    [Fact]
    public void Job7_WithoutReplayKitTheMenuIsClearedAndTheRunGoesOn()
    {
        using var g = new Game();
        // Each replacement adds record-menu clicks right before the first press of Forward.
        string o = Play(g, "click OneButton\nwait 1\n" + Pass.Replace("wait 2\ndown", "wait 2\nclick RecMain/RecRecord\nclick RecOpen\nclick RecMain/RecRecord\ndown") + "screen");
        // Both clicks on RecMain/RecRecord find no active object, and the run still reaches the
        // pass window without an exception.
        Assert.Equal(2, Count(o, "no active object at RecMain/RecRecord"));
        Assert.Contains("[LevelPassWindow]", o);
        Assert.DoesNotContain("[Exception]", o);
    }

    [Fact]
    public void RecordMenuOffersStartWhileIdleAndStopWhileRecording()
    {
        Engine.Init(Game.Root, Path.GetTempPath());
        var kit = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/go_replaykit")).GetComponent<GoReplayKit>();
        // is_available set to 1 makes the menu offer recording.
        kit.is_available = 1;   // a device with ReplayKit
        try
        {
            UserInput.Click("RecOpen");
            UserInput.Click("RecMain/RecRecord");
            Engine.Step();
            Assert.Equal(new[] { true, false }, new[] { kit.sub_start_btn.gameObject.activeInHierarchy, kit.sub_stop_btn.gameObject.activeInHierarchy });
            kit.is_recode = 4;      // the Started event
            kit.update_btns();
            Assert.Equal(new[] { false, true }, new[] { kit.sub_start_btn.gameObject.activeInHierarchy, kit.sub_stop_btn.gameObject.activeInHierarchy });
        }
        finally { UnityEngine.Object.DestroyImmediate(kit.gameObject); }
    }

    [Fact]
    public void Job8_ChannelLoginCodeZeroLogsInOtherCodesFail()
    {
        string hint = null;
        // The listener is added before InProcess, so it also hears the failed login inside the
        // body.
        GlobalEvent.AddEvent(EventEnum.ShowLoadingDialog, a => hint = (string)a[0]);
        InProcess(() =>
        {
            var sdk = new GameObject("SDKManager").AddComponent<SDKManager>();
            sdk.Login();
            Until(() => UserData.ID == "AN_10001");
            // A non-zero login code makes the second login fail, and the loading-dialog hint
            // becomes "loginoutFail".
            Environment.SetEnvironmentVariable("STANDIN_ANDROID_LOGIN_CODE", "7");
            sdk.Login();
            Until(() => hint == "loginoutFail");
        });
    }

    [Fact]
    public void Job9_IPhoneStoreShowsThePluginPricesAndNotPaidKeepsDiamonds()
    {
        using var g = new Game().WithServer();
        // Set only for this one play and cleared in finally, so later tests keep the default
        // platform.
        Environment.SetEnvironmentVariable("STANDIN_PLATFORM", "IPhonePlayer");
        string o;
        try { o = Play(g, Login + "click DiamondShop\nwait 1\nclick diamond_300\nwait 1\nscreen"); }
        finally { Environment.SetEnvironmentVariable("STANDIN_PLATFORM", null); }
        foreach (string line in new[] { "IOSPay.RecivePriceInfo(diamond_300|$4.99)", "IOSPay.UserCancelledBuy(", "IABPayManager: not paid" }) Assert.Contains(line, o);
        foreach (string part in new[] { "diamond_300/Price \"$4.99\"", "Text \"Not paid: your diamonds are unchanged\"", "Top/Diamonds \"110\"" }) Assert.Contains(part, Screens(o)[0]);
    }
}
