/*
 * Plays runs from the start and reads their windows from the screen dumps. Scripts are built from
 * a few pieces: Quiet gets past login and sign-in, Level reaches level 0, Swing finishes it and
 * Fall ends a run by dying. Screens cuts the dumps out of the output. T reads the seconds shown on
 * the countdown, so timings can be compared. Seeded writes a save, and a server player file only
 * when a diamond count is given; it starts the server only then. The in-process tests at the end
 * build a bare GameLogicManager with World and check the revive cost and the score settlement
 * directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The run's windows (HUD, pause, death, level passed, endless, versus), played from the start.</summary>
public class RunWindowsTests
{
    // past a login to a foreign server (other games on this machine may hold its port) and its sign-in
    const string Quiet = "wait 14\nclick SignInWindow/Panel/Close\nwait 2\n";
    /// <summary>
    /// OneButton is clicked before the sign-in window is closed; the other saves here click
    /// straight into Modes.
    /// </summary>
    const string Level = "click OneButton\n" + Quiet + "click Modes/Level\nwait 2\nclick Play\nwait 2\n";
    // level 0 to its end point: shoot, reel in, let go, 8 times
    static readonly string Swing = string.Concat(Enumerable.Repeat("down Forward\nwait 0.6\nup Forward\nwait 0.3\n", 8)) + "wait 5\nscreen\n";
    const string Fall = "down Forward\nwait 0.3\nup Forward\n";

    // an id of its own, as other games may use the same server
    readonly string dev = "rw" + Guid.NewGuid().ToString("N").Substring(0, 8);
    string Play(Game g, string script) { return g.Play(script, "--device " + dev); }

    /// <summary>
    /// Each dump runs from its marker up to "== end =="; the text before the first marker is
    /// skipped.
    /// </summary>
    static string[] Screens(string o) { return o.Split("== screen ==").Skip(1).Select(s => s.Substring(0, s.IndexOf("== end =="))).ToArray(); }
    /// <summary>
    /// Takes the five characters after "Timer/Time \"00:", e.g. "00:12.34" gives 12.34;
    /// InvariantCulture keeps the dot as the decimal point whatever the machine's locale.
    /// </summary>
    static float T(string screen) { return float.Parse(screen.Split("Timer/Time \"00:")[1].Substring(0, 5), CultureInfo.InvariantCulture); }

    // a save: layout chosen, levels 0-4 passed (endless open) if asked; the server's player
    Game Seeded(bool passed, int diamonds = -1)
    {
        var g = new Game();
        string players = Path.Combine(g.Save, "server", "players");
        Directory.CreateDirectory(players);
        File.WriteAllText(Path.Combine(g.Save, "PlayerPrefs.json"), "{\"operationModle\":0}");
        if (passed) g.WithForestLevelsPassed(5);
        if (diamonds >= 0) File.WriteAllText(Path.Combine(players, "YK_" + dev + ".json"),
            "{\"id\":\"YK_" + dev + "\",\"diamonds\":" + diamonds + ",\"lastSignInDay\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"}");
        // Without a diamond count there is no player file and no server of this test's own.
        return diamonds >= 0 ? g.WithServer() : g;
    }

    [Fact]
    public void Job1_LevelPassedShowsStarsAndTimeNextLevelAndExit()
    {
        using var g = new Game();
        string o = Play(g, Level + Swing + "click Buttons/NextLevel\nwait 2");
        Assert.Contains("Stars/Star3 [image star]", Screens(o)[0]);
        Assert.Matches("Info/Time \"00:\\d\\d\\.\\d\\d\"", Screens(o)[0]);
        Assert.Contains("onEvent 1 开始关卡模式", o); // level 1 started
        using var h = new Game();
        string exit = Screens(Play(h, Level + Swing + "click Buttons/Exit\nwait 3\nscreen")).Last();
        Assert.Contains("[GameLevelChooseWindow]", exit);
        // The saved forest levels now include levelID 1, the level unlocked by the pass.
        Assert.Contains("\"levelID\":1", File.ReadAllText(Path.Combine(h.Save, "PlayerLevelData_player_TraditionalForest"))); // saved, next unlocked
    }

    [Fact]
    public void Job2_DeathReviveReplayExit()
    {
        const string play = "wait 14\nclick Modes/Level\nwait 2\nclick Play\nwait 2\n" + Fall;
        // The player starts with 100 diamonds, enough for a revive that costs 10.
        using var g = Seeded(false, 100);
        string o = Play(g, play + string.Concat(Enumerable.Repeat("wait 0.5\nscreen\n", 12)) + "click Revive\nwait 1\nscreen\nwait 1\nscreen\nwait 2\nscreen\n"
            + Fall + "wait 6\nclick Replay\nwait 2\nscreen\n" + Fall + "wait 6\nclick Exit\nwait 3\nscreen");
        const string win = "[DeathAndResurgenceWindow]";
        // Dumps are 0.5 s apart after the death, so 3 or 4 dumps before the window appears means a
        // delay of about 1.5 to 2 s.
        string[] after = Screens(o.Substring(o.IndexOf("PlayerDie")));
        Assert.InRange(after.TakeWhile(x => !x.Contains(win)).Count(), 3, 4); // 1.7 s
        Assert.Contains("Revive/Cost \"X10\"", after.First(x => x.Contains(win)));
        string[] s = Screens(o);
        // The fifth- and fourth-last dumps, 1 s and 2 s after the revive, show the same time; the
        // third-last, at 4 s, shows less, so the countdown has resumed.
        Assert.Equal(T(s[^5]), T(s[^4])); // paused for 2.5 s after the revive
        Assert.True(T(s[^4]) > T(s[^3]));
        // 100 − 10 for the revive = 90.
        Assert.Contains("Top/Diamonds \"90\"", o);
        // The timer counts down, so after Replay it reads more than a second above the dump before
        // it.
        Assert.True(T(s[^2]) > T(s[^3]) + 1); // Replay: a new run
        Assert.Contains("[GameLevelChooseWindow]", s.Last());
    }

    [Fact]
    public void Job3_TimeOutShowsTheDeathWindowWithoutRevive()
    {
        using var g = new Game();
        // Twenty-six seconds lets the level's countdown run out.
        string s = Screens(Play(g, Level + "wait 26\nscreen"))[0];
        Assert.Contains("[DeathAndResurgenceWindow]", s);
        Assert.DoesNotContain("Revive", s);
    }

    [Fact]
    public void Job4_PausePlayReplayExit()
    {
        using var g = new Game();
        string[] s = Screens(Play(g, Level + "wait 3\nscreen\nclick PauseButton\nwait 0.5\nscreen\nwait 3\nclick Pause/Normal/Play\nscreen\n"
            + "wait 1\nkey Escape\nclick Pause/Normal/Replay\nwait 2\nscreen\nkey Escape\nwait 0.5\nclick Pause/Normal/Exit\nwait 3\nscreen"));
        Assert.Contains("Pause/Normal/Play", s[1]);
        // Dump 0 is taken before the pause and dump 2 just after Play; they may differ by at most
        // 0.1 s.
        Assert.InRange(T(s[0]) - T(s[2]), 0, 0.1f); // 3 s paused cost nothing
        Assert.True(T(s[3]) > T(s[2]) + 1); // restarted
        Assert.Contains("[GameLevelChooseWindow]", s[4]);
    }

    [Fact]
    public void Job5_EndlessRunSettlesItsScore()
    {
        using var g = Seeded(true);
        string[] s = Screens(Play(g, Quiet + "click Modes/Endless\nwait 1\nclick Start\nwait 2\nscreen\nkey Escape\nclick Pause/Normal/Exit\nwait 3\nscreen\n"
            + "click Start\nwait 2\n" + Fall + "wait 6\nclick Exit\nwait 2\nscreen\nclick OK\nwait 1\nscreen\nkey Escape\nwait 1\nscreen"));
        Assert.Contains("Normal/Score/Now", s[0]);
        Assert.Contains("[MainMenuWindow]", s[1]);
        // Reads the quoted value on the result window's line that begins "  Score".
        string score = s[2].Split('\n').First(l => l.StartsWith("  Score")).Split('"')[1];
        Assert.Contains("NewRecord [image", s[2]);
        Assert.Contains("HighScore \"" + score + "\"", s[3]);
        // The high score is written to PlayerPrefs.json as well as shown on screen.
        Assert.Contains("\"HighScore\":" + score, File.ReadAllText(Path.Combine(g.Save, "PlayerPrefs.json")));
        Assert.Contains("[ShowPlayModelWindow]", s[4]);
    }

    [Fact]
    public void Job6_VersusEndsInItsResult()
    {
        using var g = Seeded(true, 50);
        string[] s = Screens(Play(g, "wait 14\nclick Modes/PVP\nwait 1\nscreen\nclick Start\nwait 2\n" + Fall + "wait 6\nscreen\nclick OK\nwait 1\nscreen"));
        Assert.Contains("[PVPMatchWindow]", s[0]);
        Assert.Contains("[PVPSettleAccountsWindow]", s[1]);
        Assert.Contains("[ShowPlayModelWindow]", s[2]);
    }

    /// <summary>
    /// Gives each call a fresh save folder under the temp path, and clears the static time-out flag
    /// so an earlier test cannot leave it set.
    /// </summary>
    static GameLogicManager World(GameModel model)
    {
        Engine.Init(Game.Root, Path.Combine(Path.GetTempPath(), "rw-" + Guid.NewGuid()));
        var logic = new GameObject("logic").AddComponent<GameLogicManager>();
        logic.currentGameModel = model;
        GameData.isTimeOut = false;
        return logic;
    }

    [Fact]
    public void ReviveCostRisesInEndlessUpToItsLimitAndNeedsTheDiamonds()
    {
        World(GameModel.endlessModel);
        var ui = UIManager.Instance;
        // Sets the number of revives already used, opens the window and returns the cached
        // instance, so each call shows the cost and button for that count.
        Func<int, DeathAndResurgenceWindow> open = n => { GameData.resurgenceTimesInGame = n; ui.OpenWindow<DeathAndResurgenceWindow>(); return ui.GetUIWindowInCache<DeathAndResurgenceWindow>(); };
        Assert.Equal("X10", open(0).resurgenceCostDiamondText.text);
        Assert.Equal("X40", open(2).resurgenceCostDiamondText.text); // 10 x 200% x revives
        // In endless mode the button is hidden once three revives have been used.
        Assert.False(open(3).bt_resurgenceObj.activeSelf);
        GameLogicManager.instance.currentGameModel = GameModel.missionModel; // limit 2
        Assert.True(open(1).bt_resurgenceObj.activeSelf);
        Assert.False(open(2).bt_resurgenceObj.activeSelf);
        UILangLocalManager.Initialize(SystemLanguage.English);
        UserData.TestModel = true; UserData.DiamondNumber = 9;
        // Nine diamonds is one short of the X10 cost, so the revive is refused with the hint
        // checked below.
        open(0).Button_resurgence();
        UserData.TestModel = false;
        Assert.Equal("Not enough diamonds", ui.GetUIWindowInCache<SmallHintWindow>().contentText.text);
    }

    [Fact]
    public void SettlementKeepsABetterScoreAndAddsTheDiamondsOnce()
    {
        var logic = World(GameModel.endlessModel);
        UserData.HighScore = 300; UserData.DiamondNumber = 7;
        GameData.GetCoinNum = 2; GameData.MadRunAward = 1; GameData.GetDiamondNum = 1;
        logic.calcScore();
        Assert.Equal(1300, GameData.HighScore); // coins, award x 100, diamonds x 1000
        // Opening the window twice keeps 1300 over 300 and adds the one diamond only once: 7 + 1 =
        // 8.
        for (int i = 0; i < 2; i++) UIManager.Instance.OpenWindow<SettleAccountsWindow>();
        Assert.Equal(1300, UserData.HighScore);
        Assert.Equal(8, UserData.DiamondNumber);
        // A lower score of 100 leaves the stored 1300 as it is.
        GameData.HighScore = 100;
        logic.EndlessSettleAccounts();
        Assert.Equal(1300, UserData.HighScore);
    }
}
