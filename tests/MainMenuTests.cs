using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>A window that writes down what the UI framework calls on it.</summary>
public class LifecycleWindow : UIWindowBase
{
    public static List<string> calls = new List<string>();
    protected override void OnAwake() { calls.Add("awake"); }
    public override void Initialize() { calls.Add("init"); }
    protected override void OnShowWindow() { calls.Add("show"); }
    protected override void OnShowWindowEnd() { calls.Add("showEnd"); }
    protected override void OnHideWindow() { calls.Add("hide"); }
    protected override void OnUpdate() { if (!calls.Contains("update")) calls.Add("update"); }
}

public class MainMenuTests
{
    static string TempRoot(string prefabName, string prefab)
    {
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
        UIManager.Instance.OpenWindow<LifecycleWindow>(w => calls.Add("callback"));
        Assert.Equal(new[] { "awake", "init", "show", "callback" }, calls);
        Engine.Advance(0.5f);
        Assert.Equal(new[] { "awake", "init", "show", "callback", "update", "showEnd" }, calls);
        calls.Clear();
        UIManager.Instance.HideWindow(UIManager.Instance.GetUIWindowInCache<LifecycleWindow>(), () => calls.Add("hidden"));
        Assert.Equal(new[] { "hide" }, calls);
        Engine.Advance(0.5f);
        Assert.Equal(new[] { "hide", "hidden" }, calls);
        Assert.False(UIManager.Instance.GetUIWindowInCache<LifecycleWindow>().gameObject.activeSelf);
        calls.Clear();
        UIManager.Instance.OpenWindow<LifecycleWindow>();
        Engine.Advance(0.5f);
        Input.PressKey(KeyCode.Escape);
        Engine.Advance(0.5f);
        Assert.Equal(new[] { "init", "show", "update", "showEnd", "hide" }, calls);
        Time.timeScale = 1;
    }

    [Fact]
    public void HintTextsFillTheirArguments()
    {
        Engine.Init(Game.Root, Path.Combine(Path.GetTempPath(), "lang-" + System.Guid.NewGuid().ToString("N")));
        UILangLocalManager.Initialize(SystemLanguage.German);
        Assert.Equal("Pass level 5 to unlock the endless mode", UILangLocalManager.GetText("pleasePassLevel", 5));
        Assert.Equal("noSuchKey", UILangLocalManager.GetText("noSuchKey"));
    }

    [Fact]
    public void LevelResultsSurviveSavingAndLoading()
    {
        Engine.Init(Game.Root, Path.Combine(Path.GetTempPath(), "levels-" + System.Guid.NewGuid().ToString("N")));
        var data = new PlayerLevelData();
        data.LoadPlayerLevelDataFromLocal();
        var forest = data.playerlevelMes[LevelMapType.TraditionalForest];
        Assert.True(forest.Count >= 21);
        Assert.False(forest[0].isLock);
        Assert.True(forest[1].isLock);
        forest[0].isPass = true; forest[0].getStarNum = 3; forest[0].useTime = 1234;
        forest[1].isLock = false;
        data.SavePlayerLevelDataToLocal();

        var loaded = new PlayerLevelData();
        loaded.LoadPlayerLevelDataFromLocal();
        var again = loaded.playerlevelMes[LevelMapType.TraditionalForest];
        Assert.Equal(forest.Count, again.Count);
        Assert.True(again[0].EqualsTo(forest[0]));
        Assert.False(again[1].isLock);
        Assert.True(again[2].isLock);
    }
}
