/*
 * Plays the Halloween event from a seeded save through scripted clicks, then reads back the
 * printed screens, the output log and the saved files. The last test drives the unlock controllers
 * in-process. Seeded writes the event's level list so that each test starts from a known number of
 * passed levels. Open walks from the main menu to the event and prints a first screen. Swing holds
 * and releases Forward until a level ends. Screens cuts the output into the text between each
 * screen marker and its end marker, so s[0] is always the event window as Open left it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The Halloween event, played from the start; then its unlock rules.</summary>
public class HalloweenTests
{
    const string Open = "wait 8\nclick Modes/Level\nwait 2\nclick Hallowmas\nwait 2\nscreen\n";
    // to the end point (level 9 is the longest)
    static readonly string Swing = string.Concat(Enumerable.Repeat("down Forward\nwait 0.6\nup Forward\nwait 0.3\n", 12)) + "wait 5\nscreen\n";

    static string[] Screens(string o) { return o.Split("== screen ==").Skip(1).Select(s => s.Substring(0, s.IndexOf("== end =="))).ToArray(); }
    /// <summary>
    /// Each run passes a device argument with a fresh eight-character GUID suffix, so no two runs
    /// pass the same argument.
    /// </summary>
    static string Play(Game g, string script) { return g.Play(script, "--device hw" + Guid.NewGuid().ToString("N")[..8]); }

    // a save: layout chosen, `passed` Halloween levels passed, the next open
    static Game Seeded(int passed, string prefs = "")
    {
        var g = new Game();
        Directory.CreateDirectory(g.Save);
        // The prefs text goes before the closing key, so a non-empty prefs argument must end with
        // a comma.
        File.WriteAllText(Path.Combine(g.Save, "PlayerPrefs.json"), "{" + prefs + "\"operationModle\":0}");
        // Writes levels 0 to passed, capped at ten entries. With passed 3, levels 0, 1 and 2 are
        // passed with 3 stars and level 3 is bare. With passed 10, all ten are passed and none is
        // left open.
        File.WriteAllText(Path.Combine(g.Save, "PlayerLevelData_player_HallowmasType"), "{\"list\":[" + string.Join(",",
            Enumerable.Range(0, Math.Min(passed + 1, 10)).Select(i => "{\"levelID\":" + i + (i < passed ? ",\"isPass\":true,\"getStarNum\":3" : "") + "}")) + "]}");
        return g;
    }

    [Fact]
    public void Job1_TenCandlesLitToTheNextRewardsDialogClosesWithEscape()
    {
        using var g = Seeded(3);
        string[] s = Screens(Play(g, Open + "key Escape\nwait 1\nscreen"));
        // With three passed and level 3 open, ten candles exist and six are off, those of levels 4
        // to 9.
        Assert.Equal(10, Regex.Matches(s[0], @"Candle\(Clone\)\[\d\] \[button").Count);
        Assert.Equal(6, Regex.Matches(s[0], @"Candle\(Clone\)\[\d\] \[button off\]").Count);
        Assert.Equal(3, Regex.Matches(s[0], "/Fire ").Count);
        Assert.Contains("[2]/Fire", s[0]);
        Assert.DoesNotContain("[3]/Gray", s[0]); // ready
        Assert.Contains("[4]/Gray", s[0]);
        Assert.Contains("Item(Clone)[2] [image head_1]", s[0]);
        Assert.DoesNotContain("HallowmasNoticeDialog", s[1]);
    }

    [Fact]
    public void Job2_ACandleStartsItsLevelWithStaminaOnly()
    {
        using var g = Seeded(0);
        string o = Play(g, Open + "click Candle(Clone)[0]\nwait 2\nscreen");
        Assert.Contains("onEvent 0 开始关卡模式", o);
        Assert.Contains("music Light_Sound_Halloween", o);
        Assert.Matches("\\[TouchControllUIWindow\\](.|\n)*Timer/Time \"00:2\\d", Screens(o)[1]);
        using var h = Seeded(0, "\"Stamina\":0,");
        string[] s = Screens(Play(h, Open + "click Candle(Clone)[0]\nwait 0.5\nscreen"));
        Assert.Contains("Not enough stamina", s[1]);
        Assert.Contains("[HallowmasWindow]", s[1]);
    }

    [Fact]
    public void Job3_PassSavesUploadsLightsTheCandleTheLastUnlocksTheRewards()
    {
        using var g = Seeded(0).WithServer();
        // After the pass, Exit returns to the event (s[2]) and Back to the forest map (s[3]). The
        // last Hallowmas click revisits the event without a screen, so that the smallFire sound
        // can be counted over two visits.
        string o = Play(g, Open + "click Candle(Clone)[0]\nwait 2\n" + Swing + "click Buttons/Exit\nwait 7\nscreen\nclick Back\nwait 3\nscreen\nclick Hallowmas\nwait 3");
        string[] s = Screens(o);
        Assert.Contains("[HallowmasLevelPassWindow]\n  Stars/Star1 [image star]", s[1]);
        Assert.Contains("Info/Time \"00:1", s[1]);
        Assert.Contains("HallowmasType 结算上传成功", o);
        Assert.Contains("{\"levelID\":0,\"isLock\":false,\"isPass\":true", File.ReadAllText(Path.Combine(g.Save, "PlayerLevelData_player_HallowmasType")));
        Assert.Contains("[0]/Fire", s[2]);
        Assert.DoesNotContain("[1]/Gray", s[2]); // ready
        Assert.Contains("Page0/P2/Tile(Clone)/Lock", s[3]); // not shown on forest level 2
        Assert.Single(Regex.Matches(o, "sfx smallFire")); // not again on the next visit
        using var h = Seeded(9);
        // Seeded(9) leaves only the last level open. Passing it completes all ten, so the unlock
        // tip appears and must be closed before Exit.
        string[] t = Screens(Play(h, Open + "click Candle(Clone)[9]\nwait 2\n" + Swing + "click UnlockItemTipWindow/Close\nclick Buttons/Exit\nwait 7\nclick Back\nwait 3\nscreen"));
        Assert.Contains("[UnlockItemTipWindow]\n  Title \"Unlocked\"\n  Icon [image skin_1]\n  Name \"RoleSkin 1\"", t[1]);
        Assert.Contains("Page0/P1/Tile(Clone)/Chosen", t[2]); // the top unlocked forest level, not forest level 10
        Assert.Contains("RoleSkin:1,TrailEffect:3,Head:1", File.ReadAllText(Path.Combine(h.Save, "PlayerPrefs.json")));
    }

    [Fact]
    public void Job4_AllTenPassedPlayTheCelebrationOnce()
    {
        // All ten are passed and none is open, so the first visit plays the celebration and s[1],
        // five seconds later, no longer shows it.
        using var g = Seeded(10);
        string[] s = Screens(Play(g, Open + "wait 5\nscreen\nclick Back\nwait 2\nclick Hallowmas\nwait 2\nscreen"));
        Assert.Contains("Pumpkin/AllPass", s[0]);
        Assert.DoesNotContain("AllPass", s[1]);
        Assert.DoesNotContain("Pumpkin/", s[2]); // lit, no celebration
    }

    [Fact]
    public void Job5_FacebookGiftOnceDecorationsReactBack()
    {
        using var g = Seeded(0);
        // The script pokes the tree at 0 s, about 2.3 s and about 3.6 s. The second poke falls
        // inside the cool-down and the third falls after it.
        string o = Play(g, Open + "click HallowmasNoticeDialog/Panel/Close\nwait 1\nclick FaceBook\nwait 1\nscreen\nclick UnlockItemTipWindow/Close\nclick FaceBook\nwait 1\nscreen\n"
            + "click LeftHead\nclick LeftHead\nclick Crow\nclick Ghost\nclick Tree\nwait 0.3\nscreen\nwait 2\nclick Tree\nwait 0.3\nscreen\nwait 1\nclick Tree\nwait 0.3\nscreen\nclick Back\nwait 2\nscreen");
        string[] s = Screens(o);
        Assert.DoesNotContain("HallowmasNoticeDialog", s[1]);
        Assert.Contains("Icon [image head_2]\n  Name \"Head 2\"", s[1]);
        Assert.DoesNotContain("UnlockItemTipWindow", s[2]);
        Assert.Contains("OpenURL https://www.facebook.com", o);
        Assert.Single(Regex.Matches(o, "sfx skeleton"));
        Assert.Matches("sfx cross(.|\n)*sfx ghost", o);
        Assert.Contains("Tree/Bats", s[3]);
        Assert.DoesNotContain("Bats", s[4]); // hidden after 2 s, 3 s cool-down
        Assert.Contains("Tree/Bats", s[5]);
        Assert.Contains("[GameLevelChooseWindow]", s[6]);
    }

    [Fact]
    public void APartUnlocksOnceAndAllTenPassedUnlockTheRewardsOnce()
    {
        // A fresh save folder under the temp path keeps this in-process state apart from files
        // that other tests wrote.
        Engine.Init(Game.Root, Path.Combine(Path.GetTempPath(), "hw-" + Guid.NewGuid().ToString("N")));
        var parts = Singleton<PlayerPartUnlockDataController>.Instance;
        parts.Initialize();
        parts.Unlock(PlayerPartType.Head, 2);
        // A second unlock of the same head must add no duplicate to the list or to the prefs
        // string.
        parts.Unlock(PlayerPartType.Head, 2);
        Assert.Equal(new[] { 0, 2 }, parts.GetUnlockList(PlayerPartType.Head));
        Assert.Equal("Head:0,RoleSkin:0,TrailEffect:0,Head:2", PlayerPrefs.GetString("PlayerPartUnlock"));

        UserData.playerLevelData.LoadPlayerLevelDataFromLocal();
        var levels = UserData.playerLevelData.playerlevelMes[LevelMapType.HallowmasType];
        var unlock = Singleton<ItemUnLockController>.Instance;
        unlock.Initialize();
        GameData.unlockItem = null;
        // isPass is set after each check, so the condition is tested with 0 to 9 levels passed and
        // must report nothing until all ten are passed.
        foreach (var level in levels)
        {
            unlock.LevelPassCondition();
            Assert.Null(GameData.unlockItem);
            level.isPass = true;
        }
        unlock.LevelPassCondition();
        Assert.Equal(PlayerPartType.RoleSkin, GameData.unlockItem.playerPartType);
        Assert.Equal(1, GameData.unlockItem.id);
        // unlockItem is a shared static, so it is reset before the repeat check, which must find
        // the reward already given.
        GameData.unlockItem = null;
        unlock.LevelPassCondition();
        Assert.Null(GameData.unlockItem); // each part once
    }
}
