/*
 * Plays the built game from a saved state through Game.Play, which runs a script of waits, clicks,
 * key presses and screen dumps and returns a text log that the tests then search; the first two
 * tests check the endless monster and that nothing carries over between two level runs. The last
 * test drives GameLogicManager's mad run directly in a World, calling its timer itself because
 * World switches the logic's Update off.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The run's world played from the start (host/), and the mad run's rules in-process.</summary>
public class WorldJobTests
{
    // a save: layout chosen, the first forest levels passed, the next open
    static Game Passed(int levels) { return new Game().WithPrefs("\"operationModle\":0").WithForestLevelsPassed(levels); }

    [Fact]
    public void EndlessMonsterChasesAndCatchesAHeroHangingStill()
    {
        using var g = Passed(5);
        string o = g.Play("wait 1\nclick Modes/Endless\nwait 1\nclick Start\nwait 2\ndown Forward\nwait 5\nscreen\nwait 4\nscreen\nwait 8\nscreen");
        // Skip(1) drops the log before the first marker, so s holds the three screens taken 5, 9
        // and 17 seconds after Forward goes down.
        string[] s = o.Split("== screen ==").Skip(1).ToArray();
        // Reads the metre count from each of the first two screens; a screen without that label
        // fails the test at the parse.
        int[] dist = s.Take(2).Select(x => int.Parse(Regex.Match(x, "Bar/Distance \"(\\d+)m\"").Groups[1].Value)).ToArray();
        Assert.True(dist[0] > dist[1] && dist[1] > 0);          // the monster closes in
        Assert.Contains("PlayerDie", o);
        Assert.Contains("[DeathAndResurgenceWindow]", s[2]);
    }

    [Fact]
    public void ARunAfterARunMeetsNoBulletLeftFromTheLastOne()
    {
        using var g = Passed(12);
        // the same presses pass level 7 (a bullet in flight at its end) and then level 12
        string run = "wait 2\nclick Play\nwait 2\n" + string.Concat(Enumerable.Repeat("down Forward\nwait 0.6\nup Forward\nwait 0.5\n", 9)) + "wait 8\nclick Buttons/Exit\nwait 3\n";
        // Both runs use the same run script, so the only difference between them is the tile
        // picked, and the second run starts right after the first one exits.
        string o = g.Play("wait 14\nclick Modes/Level\nwait 2\nclick Page(Clone)[0]/P2/Tile(Clone)\n" + run + "click Page(Clone)[1]/P2/Tile(Clone)\n" + run);
        Assert.Equal(2, Regex.Matches(o, "IntoEndPoint").Count);
        Assert.DoesNotContain("PlayerDie", o);
    }

    [Fact]
    public void EnoughEnergyStartsTheMadRunForTwentySeconds()
    {
        using var w = new World(GameModel.endlessModel);
        var map = GetInstanceObject.GetInstance("mapManager").GetComponent<MapManager>();
        map.LoadPrefab();
        w.Logic.monster.reset(true);
        // 8000 leaves the mad run off and one more point starts it, so it starts on going past
        // 8000, and the energy then drops back to 0.
        w.Logic.AddMadRunEnergy(8000);
        Assert.False(GameData.IsMadRun);
        w.Logic.AddMadRunEnergy(1);
        Assert.True(GameData.IsMadRun);
        Assert.Equal(0, GameData.MadRunEnergy);
        Assert.Equal(MonsterState.MadRun, w.Logic.monster.monsterCurrentState);
        Assert.True(PropMagnet.s_isMagnet && PropMoreCoin.isMoreCoin && w.Hero.IsProtected());
        Assert.Equal(2, map.GetComponentsInChildren<ParticleSystem>().Length);     // the falling rocks
        // At 0.02 s a step, 50 × 20 steps make twenty seconds and the two extra steps let the
        // timer see the end; MadRunTimerLogic is called by hand because World disables the logic's
        // Update.
        for (int i = 0; i < 50 * 20 + 2; i++) { Engine.Step(); w.Logic.MadRunTimerLogic(); }
        Assert.False(GameData.IsMadRun);
        Assert.Equal(MonsterState.Normal, w.Logic.monster.monsterCurrentState);
        Assert.False(PropMagnet.s_isMagnet || PropMoreCoin.isMoreCoin || w.Hero.IsProtected());
    }
}
