/*
 * Plays the forest level map from saves that Progress writes. Where records or diamonds matter, it
 * also uses a server seeded by Server, then checks the printed screens and the saved files. The
 * last test calls the unlock rules and opens the map in-process. Tile(n) names the nth tile of the
 * first page, so Tile(1) is level 0. Progress and Server overwrite files in the same save folder,
 * which lets a test rewrite the save between two runs of one Game.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The level map (issue 5) played from the start; the unlock rules in-process.</summary>
public class LevelChooseTests
{
    const string Open = "click Modes/Level\nwait 2\n", Me = "YK_standin-device-0001";
    /// <summary>
    /// Lock is the prefix of the fourth page, the difficulty page that Job5 uses.
    /// </summary>
    const string Levels = "PlayerLevelData_player_TraditionalForest", Lock = "Page(Clone)[3]/";
    const LevelMapType F = LevelMapType.TraditionalForest;
    static string Tile(int n) { return "Page0/P" + n + "/Tile(Clone)"; }

    /// <summary>Saved progress: levels passed with these stars, then `open` unlocked ones.</summary>
    static Game Progress(Game g, int[] stars, int open, string prefs = "")
    {
        Directory.CreateDirectory(g.Save);
        // Passed levels get IDs from 0 up and open ones continue the count. Stars {3, 1} with open
        // 1 give levels 0 and 1 passed and level 2 unlocked without stars.
        var levels = stars.Select((s, i) => "{\"levelID\":" + i + ",\"isPass\":true,\"getStarNum\":" + s + "}")
            .Concat(Enumerable.Range(stars.Length, open).Select(i => "{\"levelID\":" + i + "}"));
        File.WriteAllText(In(g, Levels), "{\"list\":[" + string.Join(",", levels) + "]}");
        // prefs is appended after the first entry, so it must start with a comma.
        File.WriteAllText(In(g, "PlayerPrefs.json"), "{\"operationModle\":0" + prefs + "}");
        return g;
    }

    /// <summary>The server's players (me signed in today) and records.</summary>
    static Game Server(Game g, int diamonds, string records = "{}")
    {
        Directory.CreateDirectory(In(g, "server/players"));
        // lastSignInDay is set to today so that no daily sign-in adds diamonds to the count the
        // tests expect.
        File.WriteAllText(In(g, "server/players/" + Me + ".json"), "{\"id\":\"" + Me + "\",\"diamonds\":" + diamonds + ",\"lastSignInDay\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"}");
        File.WriteAllText(In(g, "server/players/Rival.json"), "{\"id\":\"Rival\",\"name\":\"Rival\"}");
        File.WriteAllText(In(g, "server/records.json"), records);
        // The files are written before WithServer, so they are in place when the server starts.
        return g.WithServer();
    }

    static string[] Screens(string o) { return o.Split("== screen ==").Skip(1).Select(s => s.Split("== end ==")[0]).ToArray(); }
    static string Last(string o) { return Screens(o).Last(); }
    static string In(Game g, string file) { return Path.Combine(g.Save, file); }
    static string Saved(Game g, string file) { return File.ReadAllText(In(g, file)); }

    [Fact]
    public void Job1_MapShowsProgressAndChoosesTheTopUnlockedTile()
    {
        using var g = Progress(new Game(), new[] { 3, 1 }, 1);
        string o = g.Play(Open + "screen");
        // 4 is the 3 + 1 stars of the two passed levels.
        Assert.Contains("Stars \"4/63\"", o);
        Assert.Contains(Tile(1) + "/Star3", o);
        Assert.Contains(Tile(2) + "/Pass", o);
        Assert.DoesNotContain(Tile(2) + "/Star2", o);
        Assert.Contains(Tile(3) + "/Chosen", o);
        Assert.Contains(Tile(4) + "/Lock", o);
        Assert.Contains("Play [button]", o);
    }

    [Fact]
    public void Job2_ChoosingATileShowsItsRecordHolder()
    {
        // The record for map type 0, level 1 holds 12345 hundredths of a second, shown as
        // 02:03.45.
        using var g = Server(Progress(new Game(), new[] { 3, 1 }, 1), 10, "{\"0:1\":{\"time\":12345,\"holder\":\"Rival\"}}");
        // The clicks choose level 1, then level 0, then locked level 4. Level 4 is not the next
        // level, so it opens no dialog and level 0 stays chosen.
        string o = g.Play("wait 14\n" + Open + "click " + Tile(2) + "\nwait 1\nscreen\nclick " + Tile(1) + "\nclick " + Tile(5) + "\nwait 1\nscreen");
        Assert.Contains("Holder/Name \"Rival\"\n  Holder/Time \"02:03.45\"", Screens(o)[0]);
        Assert.Contains(Tile(2) + "/Chosen", Screens(o)[0]);
        Assert.DoesNotContain("Holder/", Last(o));
        Assert.Contains(Tile(1) + "/Chosen", Last(o));
        Assert.DoesNotContain("Dialog/", Last(o));
    }

    [Fact]
    public void Job3_StarsUnlockTheNextLevelOnOpen()
    {
        // Five stars over three passed levels, with no open level saved, must unlock level 3 as
        // soon as the map opens and write it back.
        using var g = Progress(new Game(), new[] { 3, 1, 1 }, 0);
        string o = g.Play(Open + "screen");
        Assert.Contains(Tile(4) + "/Open", o);
        Assert.Contains(Tile(4) + "/Chosen", o);
        Assert.Contains("\"levelID\":3,", Saved(g, Levels));
    }

    [Fact]
    public void Job4_DiamondsUnlockTheNextLevel()
    {
        using var g = Server(Progress(new Game(), new[] { 1, 1 }, 0), 10);
        string o = g.Play("wait 14\n" + Open + "click " + Tile(3) + "\nwait 1\nscreen\nkey Escape\nwait 1\nscreen\nclick " + Tile(3) + "\nclick Dialog/Yes\nwait 2\nscreen");
        // Two stars fall short of the 3 needed and show in red. The unlock costs 2 diamonds, so 10
        // becomes 8 after Yes.
        Assert.Contains("Dialog/Stars \"<color=red>2</color>/3\"\n  Dialog/Cost \"X2\"", Screens(o)[0]);
        Assert.DoesNotContain("Dialog/", Screens(o)[1]);
        Assert.Contains(Tile(3) + "/Open", Last(o));
        Assert.Contains("Top/Diamonds \"8\"", Last(o));
        Assert.Contains(Me + " 0x13 ok", Saved(g, "server/server.log"));
        Assert.Contains("\"levelID\":2,", Saved(g, Levels));
    }

    [Theory]
    [InlineData(1, "Not enough diamonds", "Lock", 1)]
    public void DiamondUnlockPaysOnlyForAnUnlock(int diamonds, string hint, string state, int left)
    {
        // Without a server the diamonds come from the prefs. 1 diamond against a cost of 2 gives
        // the hint, keeps the tile locked and leaves the count at 1.
        using var g = Progress(new Game(), new[] { 1, 1 }, 0, ",\"DiamondNumber\":" + diamonds);
        string o = g.Play(Open + "click " + Tile(3) + "\nclick Dialog/Yes\nwait 0.3\nscreen\nwait 1.5\nscreen");
        Assert.Contains(hint, Screens(o)[0]);
        Assert.Contains(Tile(3) + "/" + state, Last(o));
        Assert.Contains("\"DiamondNumber\":" + left + ",", Saved(g, "PlayerPrefs.json"));
    }

    [Fact]
    public void Job5_DifficultyPageUnlocksOnceLevel18IsPassed()
    {
        // With levels 0 to 17 passed, the page stays locked and no dialog opens. The second
        // Progress call rewrites the same save with twenty passed levels.
        using var g = Progress(new Game(), Enumerable.Repeat(2, 18).ToArray(), 1);
        string before = g.Play(Open + "click " + Lock + "Unlock\nwait 1\nscreen");
        Assert.Contains(Lock + "Lock [image lock]", Last(before));
        Assert.DoesNotContain("LockDialog", before);
        Progress(g, Enumerable.Repeat(2, 20).ToArray(), 1);
        string o = g.Play(Open + "click " + Lock + "Unlock\nwait 1\nscreen\nclick LockDialog/OK\nwait 3\nclick " + Lock + "P1/Tile(Clone)\nwait 1\nscreen");
        Assert.Contains("LockDialog/Text \"Hard difficulty\"", Screens(o)[0]);
        Assert.DoesNotContain("Play [button]", Screens(o)[0]);    // level 21 is past page 4
        Assert.DoesNotContain(Lock + "Lock", Last(o));
        Assert.Contains("Play [button]", Last(o));
        Assert.Contains("\"DiffDeblocking\":5", Saved(g, "PlayerPrefs.json"));
    }

    [Fact]
    public void Job6_PlayStartsTheChosenLevelWithStamina()
    {
        // Zero stamina blocks Play. The rewrite below drops the Stamina entry before the second
        // run.
        using var g = Progress(new Game(), new[] { 3 }, 1, ",\"Stamina\":0");
        Assert.Contains("Not enough stamina", Last(g.Play(Open + "click Play\nwait 0.5\nscreen")));
        Progress(g, new[] { 3 }, 1);
        string o = g.Play(Open + "click Play\nwait 3\nscreen");
        Assert.Contains("level_started map_id=1", o);
        Assert.StartsWith("\n[TouchControllUIWindow]\n", Last(o));
    }

    [Fact]
    public void Job7_BackAndEscapeReturnToTheMainMenu()
    {
        using var g = Progress(new Game(), new[] { 3 }, 1);
        string o = g.Play(Open + "click Back\nwait 2\nscreen\n" + Open + "wait 1\nkey Escape\nwait 2\nscreen\n" + Open + "click Top/DiamondShop\nwait 1\nscreen");
        var s = Screens(o);
        Assert.All(s.Take(2), x => Assert.StartsWith("\n[ShowPlayModelWindow]\n", x));
        Assert.Contains("[DiamondStoreWindow]", s[2]);
    }

    [Fact]
    public void UnlockRulesAndTheScrollToTheTopTile()
    {
        Engine.Init(Game.Root, Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N")));
        // The fresh data is also assigned to UserData.playerLevelData, so the static holder and
        // this test share one object.
        var data = UserData.playerLevelData = new PlayerLevelData();
        data.LoadPlayerLevelDataFromLocal();
        var forest = data.playerlevelMes[F];
        Assert.Null(data.UnlockNextLevelUseStarNumber(F));    // level 0 not passed
        forest[0].isPass = true;
        Assert.Null(data.UnlockNextLevelUseStarNumber(F));    // level 1 needs 1 star
        UserData.DiamondNumber = 3;
        // With 3 diamonds, a cost of 4 is refused and a cost of 3 returns level 1.
        Assert.Null(data.UnlockNextLevelUseDiamond(F, 4));
        Assert.Equal(1, data.UnlockNextLevelUseDiamond(F, 3).levelID);
        Assert.Equal(3, UserData.DiamondNumber);    // the rule only checks; the dialog pays
        forest[1].isPass = true;
        forest[1].getStarNum = 3;
        GameData.isCheckHeightResult = false;
        UIManager.Instance.OpenWindow<GameLevelChooseWindow>();
        Engine.Advance(1f);
        var w = UIManager.Instance.GetUIWindowInCache<GameLevelChooseWindow>();
        // Level 1's 3 stars are enough for level 2, which the map unlocks and chooses when it
        // opens.
        Assert.Equal(2, w.chooseLevelShowItem.levelData.levelID);    // 3 stars unlock level 2 on open
        // Compared to three decimals: 1.5 / 21 is about 0.071.
        Assert.Equal(1.5f / 21, w.scrollbar.value, 3);               // scrolled to it
    }
}
