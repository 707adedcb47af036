/*
 * Tests recording and replay, mostly by playing the whole game from a script. Each script is lines
 * of waits, clicks, key and pointer presses, and "screen" dumps. Screens cuts the output into the
 * text between each "== screen ==" marker and the next "== end ==". Seed writes the player into a
 * server folder and the layout choice into a save. Only the holder's Game starts a server, so the
 * watching player's file also goes into the holder's folder, which lets the second save see the
 * holder's record. Two tests run inside this process instead: one compares the maps of a live
 * endless run with those of its replay, the other saves a record, loads it and saves it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Replays (issue 7): a record taken, uploaded and watched from the start; the endless replay and the record file in-process.</summary>
public class ReplayTests
{
    // level 0 passed by the rope: shoot, reel in, let go, 8 times
    static readonly string Pass = "wait 14\nclick Modes/Level\nwait 2\nclick Play\nwait 2\n"
        + string.Concat(Enumerable.Repeat("down Forward\nwait 0.6\nup Forward\nwait 0.3\n", 8)) + "wait 5\nscreen\nclick Buttons/Exit\nwait 3\nclick Page0/P1/Tile(Clone)\nwait 4\nscreen\n";
    /// <summary>
    /// A new id for each test instance keeps player files and replay folders apart from other runs
    /// that use the same server.
    /// </summary>
    readonly string me = "rp" + Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>
    /// Skip(1) drops everything before the first marker; anything after "== end ==" in each part is
    /// discarded.
    /// </summary>
    static string[] Screens(string o) { return o.Split("== screen ==").Skip(1).Select(s => s.Split("== end ==")[0]).ToArray(); }

    /// <summary>A save (layout chosen) and the server's player, signed in today.</summary>
    static Game Seed(Game g, Game server, string dev)
    {
        Directory.CreateDirectory(Path.Combine(server.Save, "server", "players"));
        Directory.CreateDirectory(g.Save);
        // The file name and the id use the same "YK_"-prefixed device id; lastSignInDay is set to
        // today.
        File.WriteAllText(Path.Combine(server.Save, "server", "players", "YK_" + dev + ".json"), "{\"id\":\"YK_" + dev + "\",\"name\":\"" + dev + "\",\"lastSignInDay\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"}");
        // An operationModle of 0 means a control layout is already chosen, so the script is not
        // stopped by a layout prompt.
        File.WriteAllText(Path.Combine(g.Save, "PlayerPrefs.json"), "{\"operationModle\":0}");
        return g;
    }

    [Fact]
    public void Job1_TakingARecordUploadsTheRunAndShowsTheAward()
    {
        using var g = new Game();
        // the level map looked at every 0.04 s while the award's diamonds land
        string[] s = Screens(Seed(g, g, me).WithServer().Play(Pass.Replace("Exit\nwait 3\n", "Exit\n" + string.Concat(Enumerable.Repeat("wait 0.04\nscreen\n", 100))), "--device " + me));
        Assert.Contains("Record [image newRecord]", s[0]);
        Assert.Contains("Holder/Name \"" + me + "\"", s[^1]);
        Assert.Contains("Holder/Award/Num \"X5\"", s[^1]);
        // Every distinct Top/Diamonds value, in the order seen, must be 100 through 105: the
        // 5-diamond award is added one step at a time.
        Assert.Equal("100 101 102 103 104 105", string.Join(" ", s.SelectMany(t => t.Split("Top/Diamonds \"").Skip(1)).Select(t => t.Split('"')[0]).Distinct()));
        // This is the file the server stored for this player's uploaded record.
        string file = Path.Combine(g.Save, "server", "replays", "YK_" + me, "0_0.json");
        // Eight Shoot operations match the eight rope cycles in Pass.
        Assert.Equal(8, JsonUtility.FromJson<PlaybackController.RecordFile>(File.ReadAllText(file)).operations.Count(o => o.operaType == OperaType.Shoot));
    }

    [Fact]
    public void Job2_TheHoldersReplayRepeatsTheRunAndEndsInThePausePanel()
    {
        using var holder = new Game();
        using var g = new Game();
        // The holder plays first and sets the record that the second player then watches.
        Seed(holder, holder, me + "h").WithServer().Play(Pass, "--device " + me + "h");
        string o = Seed(g, holder, me).Play("wait 14\nclick Modes/Level\nwait 2\nclick Page0/P1/Tile(Clone)\nwait 2\nclick Holder/Replay\nwait 1\nscreen\nwait 8\nscreen\nwait 5\nscreen\nclick Pause/End/Exit\nwait 3\nscreen", "--device " + me);
        string[] s = Screens(o);
        // One second into the replay: the level window is gone and the pause button is shown, but
        // the Forward control is not, since the record supplies the input.
        Assert.DoesNotContain("[GameLevelChooseWindow]", s[0]);
        Assert.Contains("Normal/PauseButton", s[0]);
        Assert.DoesNotContain("Forward", s[0]);
        Assert.DoesNotContain("Pause/End", s[1]);
        Assert.Contains("Pause/End/Exit", s[2]);
        // Counted only from the marker that starts the replay, so the checks look at the replayed
        // run alone.
        string replay = o.Substring(o.IndexOf("开始观看回放"));
        Assert.Equal(8, replay.Split("sfx shoot").Length - 1);
        Assert.Contains("IntoEndPoint", replay);
        Assert.Contains("[GameLevelChooseWindow]", s[3]);
    }

    [Fact]
    public void Job4_AHoldersRunWithADeathAndARevivePlaysToTheEnd()
    {
        using var holder = new Game();
        using var g = new Game();
        const string level6 = "wait 14\nclick Modes/Level\nwait 2\nclick Page(Clone)[0]/P1/Tile(Clone)\nwait 2\n";
        foreach (var save in new[] { holder, g })
        {
            // Both saves have five forest levels passed, so the tile clicked in level6 is open;
            // both players are written into the holder's server.
            Seed(save, holder, save == g ? me : me + "h").WithForestLevelsPassed(5);
        }
        // caught by the chomper, revived, then on to the end point
        string o = holder.WithServer().Play(level6 + "click Play\nwait 2\n" + string.Concat(Enumerable.Repeat("down Forward\nwait 0.3\nup Forward\nwait 0.3\n", 5))
            + "wait 2\nclick Revive\nwait 2.6\n" + string.Concat(Enumerable.Repeat("down Forward\nwait 0.3\nup Forward\nwait 0.5\n", 10)) + "wait 8", "--device " + me + "h");
        // The holder's output must show being attacked, reaching the end point and an accepted
        // upload, in that order.
        Assert.Matches("BeAttacked(.|\n)*IntoEndPoint(.|\n)*UploadRecord ok", o);
        // Twenty-five seconds lets the replay, death and revive included, run until its end panel.
        string[] s = Screens(g.Play(level6 + "click Holder/Replay\nwait 25\nscreen", "--device " + me));
        Assert.Contains("Pause/End/Replay", s[0]);
        Assert.Contains("Pause/End/Exit", s[0]);
    }

    /// <summary>
    /// CurrentMapInfo is not public, so it is read by reflection to learn which map is live.
    /// </summary>
    static readonly FieldInfo MapInfo = typeof(MapManager).GetField("CurrentMapInfo", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>The maps built while the hero is carried 12000 units forward.</summary>
    static List<int> Maps(World w, MapManager map)
    {
        var seen = new List<int>();
        for (int i = 0; i < 200; i++)
        {
            w.Logic.Player.transform.position += new Vector3(60, 0, 0);
            Engine.Step();
            var info = (MapModelInfo)MapInfo.GetValue(map);
            if (seen.Count == 0 || seen[^1] != info.mapID) seen.Add(info.mapID);
        }
        return seen;
    }

    [Fact]
    public void Job3_AnEndlessRecordReplaysTheSameMapsInOrder()
    {
        using var w = new World(GameModel.endlessModel);
        var map = GetInstanceObject.GetInstance("mapManager").GetComponent<MapManager>();
        map.LoadPrefab();
        w.Logic.enabled = true;
        w.Logic.GameStart();
        var live = Maps(w, map);
        // The saved record holds the map choices of the live run, and playing it switches the mode
        // to playRecord_endless.
        string record = PlaybackController.Instance.Save(GameModel.endlessModel, 0);
        PlaybackController.Instance.Play(record);
        Assert.Equal(GameModel.playRecord_endless, w.Logic.currentGameModel);
        // More than three maps keeps the comparison from passing on a run that barely moved.
        Assert.True(live.Count > 3);
        Assert.Equal(live, Maps(w, map));
    }

    [Fact]
    public void ARecordSavedAndLoadedIsTheSame()
    {
        using var w = new World();
        var s = PlayerbackService.getInstance();
        s.startRecord();
        w.Hero.Shoot();
        w.Hero.swing(lineForceDir.right);
        w.Run(0.7f);
        // The clock is set before Break, so the Break operation is stored at 0.7 s.
        w.Logic.currentTime = 0.7f;
        w.Hero.Break();
        s.addMapRecord(new MapRecord { mapID = 4, DifficultyLevel = 2 });
        string record = PlaybackController.Instance.Save(GameModel.missionModel, 3);
        var file = JsonUtility.FromJson<PlaybackController.RecordFile>(record);
        Assert.Equal(new[] { OperaType.Shoot, OperaType.swingRight, OperaType.Break }, file.operations.Select(o => o.operaType));
        // Break stores the hero's local position at that moment as the third operation's pos.
        Assert.Equal(w.Hero.transform.localPosition, file.operations[2].pos);
        Assert.Equal(3, file.levelID);
        // startRecord clears the service first, so the loaded record is its only content, and
        // saving again must give back the same text.
        s.startRecord();
        s.LoadRecord(file.characterID, file.operations, file.maps);
        Assert.Equal(record, PlaybackController.Instance.Save(GameModel.missionModel, 3));
    }
}
