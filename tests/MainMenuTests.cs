/*
 * Checks the main menu by scripted play, and checks the window framework and the level save by
 * driving the engine in-process. LifecycleWindow records each framework callback in a static list
 * so that a test can compare the exact call order. TempRoot gives the engine a resource folder
 * that holds only that window's prefab. Several in-process tests set Time.timeScale to 0 to show
 * that the timers run on real time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>A window that writes down what the UI framework calls on it.</summary>
public class LifecycleWindow : UIWindowBase
{
    /// <summary>
    /// The list is static and shared. It must be empty when the window is first opened for the
    /// first assertion to hold, and the test clears it between phases.
    /// </summary>
    public static List<string> calls = new List<string>();
    protected override void OnAwake() { calls.Add("awake"); }
    public override void Initialize() { calls.Add("init"); }
    protected override void OnShowWindow() { calls.Add("show"); }
    protected override void OnShowWindowEnd() { calls.Add("showEnd"); }
    protected override void OnHideWindow() { calls.Add("hide"); }
    /// <summary>
    /// Recorded only once, because it runs every frame.
    /// </summary>
    protected override void OnUpdate() { if (!calls.Contains("update")) calls.Add("update"); }
}

public class MainMenuTests
{
    /// <summary>
    /// Keeps every piece after a screen marker, its end marker included, so the tests match with
    /// Contains.
    /// </summary>
    static string[] Screens(string o) { return o.Split("== screen ==")[1..]; }
    const string Login = "click OneButton\nwait 14\nclick Panel/Close\nwait 1\n";

    [Fact]
    public void Job1_StartShowsTheMainMenu()
    {
        using var g = new Game().WithPrefs("\"Stamina\":4").WithServer();
        string o = g.Play(Login + "screen");
        Assert.Contains("UserData.testModel : False", o);
        Assert.DoesNotContain("[Exception]", o);
        string s = Screens(o)[0];
        // 110 diamonds is the 100 of a new guest plus the first day's sign-in of 10 that the
        // network tests expect.
        foreach (string part in new[] { "Top/Name \"Guest", "Top/Diamonds \"110\"", "Top/Stamina [button] \"4\"", "Top/StaminaTimer \"04:", "AD/Text \"free\"" })
            Assert.Contains(part, s);
    }

    [Fact]
    public void Job2_MainMenuButtonsOpenTheirWindows()
    {
        using var g = new Game().WithServer();
        string o = g.Play(Login + "click Modes/Endless\nwait 0.5\nscreen\nclick Option\nwait 1\nscreen\nclick Close\nclick Role\nwait 2\nscreen\nkey Escape\nwait 1\n"
            + "click Top/Head\nwait 1\nclick Close\nclick Top/Stamina\nwait 1\nclick Panel/Back\nwait 1\nclick Modes/PVP\nwait 1\nscreen\nclick Back\nwait 1\nclick Modes/Level\nwait 2\nscreen");
        string[] s = Screens(o);
        Assert.Contains("Text \"Pass level 5 to unlock the endless mode\"", s[0]);
        Assert.Contains("[SettingWindow]", s[1]);
        Assert.Contains("[RoleChangeWindow]", s[2]);
        Assert.DoesNotContain("[ShowPlayModelWindow]", s[2]);
        Assert.Contains("[PVPMatchWindow]", s[3]);
        Assert.Contains("[GameLevelChooseWindow]", s[4]);
        Assert.DoesNotContain("[ShowPlayModelWindow]", s[4]);
    }

    [Fact]
    public void Job3_HintsCloseOnRealTimeAndDialogsOnClickOnlyWhenAllowed()
    {
        using var g = new Game();
        // There is no server and no login wait, so the endless button answers with a hint that
        // must be gone one second later.
        string o = g.Play("click OneButton\nclick Modes/Endless\nwait 1\nscreen\nwait 1\nscreen");
        string[] s = Screens(o);
        Assert.Contains("[SmallHintWindow]", s[0]);
        Assert.DoesNotContain("[SmallHintWindow]", s[1]);
        Engine.Init(Game.Root, Path.Combine(g.Save, "inproc"));
        UILangLocalManager.Initialize(SystemLanguage.English);
        // a window that an earlier test left shown (a hint whose timer a World took away) is not this test's
        foreach (var w in UIManager.Instance.GetAllShowWindowInCache()) UIManager.Instance.DestroyWindow(w);
        new GameObject("logic").AddComponent<GameLogicManager>().isShowNetworkDialog = true;
        Engine.Advance(2);
        // Game time is stopped from here on, so the hint and the dialog below must run on real
        // time.
        Time.timeScale = 0;
        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "awardDiamond", 7);
        Engine.Advance(1);
        var hint = UIManager.Instance.GetUIWindowInCache<SmallHintWindow>();
        Assert.Equal("You got 7 diamonds", hint.contentText.text);
        Assert.True(hint.gameObject.activeSelf);
        // One more second, two in all since the event, hides the hint even though timeScale is 0.
        Engine.Advance(1);
        Assert.False(hint.gameObject.activeSelf);
        // The false argument opens the dialog in a form that Button_close does not close.
        GlobalEvent.DispatchEvent(EventEnum.ShowLoadingDialog, "getAuthorize", false);
        Engine.Advance(0.5f);
        var dialog = UIManager.Instance.GetUIWindowInCache<ShowWaringDialogWindow>();
        Assert.Equal("Signing in...", dialog.contentText.text);
        dialog.Button_close();
        Engine.Advance(0.5f);
        Assert.True(dialog.gameObject.activeSelf);
        GlobalEvent.DispatchEvent(EventEnum.downLoadProgress, 0.456f);
        // 0.456 shows as 45%, so the percentage is cut down, not rounded.
        Assert.Equal("45%", dialog.progress.text);
        // Dispatching again without false lets the same dialog close on the next Button_close.
        GlobalEvent.DispatchEvent(EventEnum.ShowLoadingDialog, "getAuthorize");
        dialog.Button_close();
        Engine.Advance(0.5f);
        Assert.False(dialog.gameObject.activeSelf);
        Time.timeScale = 1;
    }

    [Fact]
    public void Job4_StaminaShopInTestModeBuysLocally()
    {
        // The config's testModel value is switched from 0 to 1 before the run.
        using var g = new Game().WithConfig("GameValueConfig.json", "\"testModel\",\"value\":0", "\"testModel\",\"value\":1")
            .WithPrefs("\"operationModle\":0,\"DiamondNumber\":25,\"Stamina\":3");
        string o = g.Play("click Top/Stamina\nwait 1\nclick Item(Clone)[0]\nscreen\nclick Panel/OK\nwait 0.5\nscreen\nclick Item(Clone)[2]\nclick Panel/OK\nwait 0.5\nscreen\nclick Panel/Back\nwait 1\nscreen");
        string[] s = Screens(o);
        Assert.Contains("Panel/OK [button]", s[0]);
        // Item 0 gives 5 stamina for 10 diamonds, so 25 becomes 15 and 3 becomes 8. The 15 left
        // are not enough for item 2.
        foreach (string part in new[] { "Text \"You got 5 stamina\"", "Top/Diamonds \"15\"", "Top/Stamina [button] \"8\"" }) Assert.Contains(part, s[1]);
        Assert.Contains("Text \"Not enough diamonds\"", s[2]);
        Assert.DoesNotContain("[StaminaStoreWindow]", s[3]);
    }

    [Fact]
    public void Job5_DebugKeysShowANoticeAndAnUnlockTip()
    {
        using var g = new Game().WithPrefs("\"operationModle\":0");
        string[] s = Screens(g.Play("key P\nwait 1\nscreen\nkey Escape\nkey L\nwait 1\nscreen\nkey Escape\nkey K\nwait 1\nscreen"));
        Assert.Contains("You beat 测试君 on level 4", s[0]);
        Assert.Contains("测试君 beat your record on level 4", s[1]);
        Assert.Contains("Name \"TrailEffect 3\"", s[2]);
        Assert.Contains("Icon [image trail_3]", s[2]);
    }

    [Fact]
    public void Job6_EscapeQuitsAndTheNextStartKeepsTheSavedData()
    {
        // The same test-mode purchase as Job4, so 25 diamonds become 15 before the quit.
        using var g = new Game().WithConfig("GameValueConfig.json", "\"testModel\",\"value\":0", "\"testModel\",\"value\":1")
            .WithPrefs("\"operationModle\":0,\"DiamondNumber\":25,\"HighScore\":777");
        string o = g.Play("click Top/Stamina\nwait 1\nclick Item(Clone)[0]\nclick Panel/OK\nwait 0.5\nclick Panel/Back\nwait 2\nkey Escape\nwait 1\nscreen");
        Assert.Contains("Application.Quit", o);
        Assert.Contains("AppStateEvt playtime_end", o);
        // No "> screen" line means the screen command after the quit never ran.
        Assert.DoesNotContain("> screen", o);
        // A second Play on the same Game reads the save the first run wrote.
        string again = g.Play("wait 1\nscreen");
        Assert.Contains("Top/Diamonds \"15\"", again);
        Assert.Contains("\"HighScore\":777", File.ReadAllText(Path.Combine(g.Save, "PlayerPrefs.json")));
    }

    static string TempRoot(string prefabName, string prefab)
    {
        // A new folder per call, so the engine finds only the prefab written here.
        string root = Path.Combine(Path.GetTempPath(), "ui-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "Resources", "UI"));
        File.WriteAllText(Path.Combine(root, "Resources", "UI", prefabName + ".prefab"), prefab);
        Engine.Init(root, Path.Combine(root, "save"));
        return root;
    }

    [Fact]
    public void WindowLifecycleRunsInOrderOnRealTime()
    {
        TempRoot("LifecycleWindow", "{\"n\":\"LifecycleWindow\",\"ui\":true,\"c\":[{\"$\":\"LifecycleWindow\"}]}");
        var calls = LifecycleWindow.calls;
        Time.timeScale = 0;
        // Awake, init, show and the open callback all run before OpenWindow returns. Update and
        // showEnd come only after time advances, with timeScale at 0.
        UIManager.Instance.OpenWindow<LifecycleWindow>(w => calls.Add("callback"));
        Assert.Equal(new[] { "awake", "init", "show", "callback" }, calls);
        Engine.Advance(0.5f);
        Assert.Equal(new[] { "awake", "init", "show", "callback", "update", "showEnd" }, calls);
        calls.Clear();
        // Hide runs at once. The hidden callback and the deactivation come only after the next
        // advance.
        UIManager.Instance.HideWindow(UIManager.Instance.GetUIWindowInCache<LifecycleWindow>(), () => calls.Add("hidden"));
        Assert.Equal(new[] { "hide" }, calls);
        Engine.Advance(0.5f);
        Assert.Equal(new[] { "hide", "hidden" }, calls);
        Assert.False(UIManager.Instance.GetUIWindowInCache<LifecycleWindow>().gameObject.activeSelf);
        calls.Clear();
        // The cached window is reused, so reopening gives no second awake, and Escape then hides
        // it.
        UIManager.Instance.OpenWindow<LifecycleWindow>();
        Engine.Advance(0.5f);
        Input.PressKey(KeyCode.Escape);
        Engine.Advance(0.5f);
        Assert.Equal(new[] { "init", "show", "update", "showEnd", "hide" }, calls);
        Time.timeScale = 1;
    }

    [Fact]
    public void LevelResultsSurviveSavingAndLoading()
    {
        Engine.Init(Game.Root, Path.Combine(Path.GetTempPath(), "levels-" + System.Guid.NewGuid().ToString("N")));
        var data = new PlayerLevelData();
        data.LoadPlayerLevelDataFromLocal();
        var forest = data.playerlevelMes[LevelMapType.TraditionalForest];
        // A fresh load gives at least 21 forest levels, with level 0 unlocked and level 1 locked.
        Assert.True(forest.Count >= 21);
        Assert.False(forest[0].isLock);
        Assert.True(forest[1].isLock);
        forest[0].isPass = true; forest[0].getStarNum = 3; forest[0].useTime = 1234;
        forest[1].isLock = false;
        data.SavePlayerLevelDataToLocal();

        var loaded = new PlayerLevelData();
        loaded.LoadPlayerLevelDataFromLocal();
        var again = loaded.playerlevelMes[LevelMapType.TraditionalForest];
        // The reload must reproduce the count, level 0's pass, stars and time, and level 1's
        // unlock, while level 2 stays locked.
        Assert.Equal(forest.Count, again.Count);
        Assert.True(again[0].EqualsTo(forest[0]));
        Assert.False(again[1].isLock);
        Assert.True(again[2].isLock);
    }
}
