/*
 * Exercises the hero's rope, props, coins, the monster and the playback service, each inside a
 * World that builds a camera, a GameLogicManager with its Update off, the monster and the hero.
 * Since nothing updates the logic, the tests call the hero's methods, InputServer or the logic
 * directly and move time forward with Run or Engine.Step, at 0.02 s a step. World records the
 * engine roots that already exist; Dispose destroys only the roots added after that and resets the
 * shared playback singleton and prop flags, while the constructor zeroes the static GameData
 * counters so every test starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// A small world in-process: the engine stand-in on the project's Resources, a camera, the game
/// logic (its Update off), the monster and the hero at (0, 690). Dispose removes what it made.
/// </summary>
public sealed class World : IDisposable
{
    /// <summary>
    /// A fresh folder per World, handed to Engine.Init as its second path.
    /// </summary>
    public readonly string Tmp = Path.Combine(Path.GetTempPath(), "world-" + Guid.NewGuid().ToString("N"));
    readonly HashSet<GameObject> before;
    public readonly GameLogicManager Logic;
    public readonly Player Hero;

    public World(GameModel model = GameModel.missionModel)
    {
        Engine.Init(Game.Root, Tmp);
        // Taken after Init but before anything is created here, so Dispose removes exactly what
        // this World and its test added.
        before = new HashSet<GameObject>(Engine.Roots());
        // timeScale is static, so it is set back to 1 and Run then advances game time one for one.
        Time.timeScale = 1;
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // An orthographic size of 640 gives a view 1280 units tall.
        cam.AddComponent<Camera>().orthographicSize = 640;
        cam.AddComponent<cameraServer>();
        Logic = new GameObject("GameLogicManager").AddComponent<GameLogicManager>();
        // With the logic disabled its Update never runs, so tests call methods such as
        // MadRunTimerLogic themselves.
        Logic.enabled = false;
        Logic.currentGameModel = model;
        Logic.monster = GetInstanceObject.GetInstance("monster").GetComponent<Monster>();
        Logic.monster.Initialize();
        // The hero is the player the logic holds; its parent is moved to (0, 690) before reset so
        // that reset starts the hero there.
        Hero = Logic.Player;
        Hero.transform.parent.position = new Vector3(0, 690, 0);
        Hero.reset();
        // Marks the game as running; a death sets this back to false.
        Logic.isStart = true;
        // These counters are static and outlive a World, so each one starts at zero.
        GameData.GetCoinNum = 0; GameData.GetDiamondNum = 0; GameData.MadRunEnergy = 0; GameData.IsMadRun = false;
    }

    public void Run(float seconds) { Engine.Advance(seconds); }

    /// <summary>A piece of a level built as MapManager builds it (it appears on the next frame).</summary>
    public GameObject Piece(string name, Vector3 pos, LevelMapType type = LevelMapType.TraditionalForest, int level = -1)
    {
        // With no level the info holds only the name; otherwise it is the first entry of that name
        // in the level's data.
        MapObjectInfo info = level < 0 ? new MapObjectInfo { name = name } : LevelMapController.Instance.GetMapLevelData(type, level).mapObjectInfos.First(i => i.name == name);
        // The position becomes pos and the scale one, while the rotation comes from the info's
        // second transform entry, or zero when that entry is null.
        info.transformData = new[] { new ScriptValue("", VariableType.Field, pos), new ScriptValue("", VariableType.Field, info.transformData[1] == null ? Vector3.zero : (Vector3)info.transformData[1].GetValue()), new ScriptValue("", VariableType.Field, Vector3.one) };
        MapObject made = null;
        MapUtils.CreateAMapObject(null, info, (obj, prefab) => made = obj);
        // The piece appears only on the next frame; made is filled by the callback during these
        // steps, and if that never happens the return fails on the null.
        Engine.Step();
        Engine.Step();
        return made.gameObject;
    }

    public void Dispose()
    {
        // Roots present before the World are kept and every newer root is destroyed at once.
        foreach (var root in Engine.Roots()) if (!before.Contains(root)) UnityEngine.Object.DestroyImmediate(root);
        // Leaves the singleton playing rather than recording, so later tests do not find
        // operations left over in the record.
        PlayerbackService.getInstance().startPlayRecord();
        PropMagnet.s_isMagnet = false; PropMoreCoin.isMoreCoin = false;
    }
}

public class WorldTests
{
    /// <summary>
    /// Straight-line distance from the hero to the point where the rope is fixed.
    /// </summary>
    static float Dist(Player p) { return ((Vector2)p.transform.position - p.ropePoint).magnitude; }

    [Fact]
    public void RopeHangsFromTheTopBoundaryAndSwingsAsAPendulum()
    {
        using var w = new World();
        w.Run(1);
        Assert.True(w.Hero.isStartState);
        Assert.Equal(new Vector3(0, 690, 0), w.Hero.transform.position);      // no gravity at the start
        w.Hero.Shoot();
        float top = MapSettingDataController.Instance.mapLevelSettingData.TopBoundary_Y;
        Assert.False(w.Hero.isStartState);
        Assert.True(w.Hero.isHanging);
        Assert.Equal(top, w.Hero.ropePoint.y, 1);
        // The rope leaves at 60 degrees, so its length is the height gap over sin 60°; a gap of
        // 866 would give 866 / 0.866 = 1000.
        Assert.Equal((top - 690) / Mathf.Sin(60 * Mathf.Deg2Rad), w.Hero.ropeLength, 1);
        float maxX = 0;
        for (int i = 0; i < 100; i++)
        {
            Engine.Step();
            // Two units of slack for the position moving within one step.
            Assert.True(Dist(w.Hero) <= w.Hero.ropeLength + 2);
            maxX = Math.Max(maxX, w.Hero.transform.position.x);
        }
        // The swing has to carry the hero more than 100 units beyond the rope point's x.
        Assert.True(maxX > w.Hero.ropePoint.x + 100);                       // swung past the rope point
    }

    [Fact]
    public void RopeCatchesTheFirstPieceWithinItsLength()
    {
        using var w = new World();
        var block = w.Piece("block", new Vector3(300, 1000, 0));
        w.Hero.Shoot();
        // (0.5, 0.866) is the same 60-degree direction the rope uses, cast against the Map layer
        // out to 2000 units.
        Assert.Same(block, Physics2D.Raycast(w.Hero.transform.position, new Vector2(0.5f, 0.866f), 2000, LayerMask.GetMask("Map")).collider.gameObject);
        // The rope holds 30 units below the block's centre at y 1000.
        Assert.Equal(970, w.Hero.ropePoint.y, 1);                           // the block's underside
        block.transform.position = new Vector3(1500, 3500, 0);              // out of reach
        // With the block moved out of reach, a leftward shot finds nothing and falls back to the
        // top boundary.
        w.Hero.Shoot_left();
        Assert.True(w.Hero.ropePoint.x < 0);
        Assert.Equal(MapSettingDataController.Instance.mapLevelSettingData.TopBoundary_Y, w.Hero.ropePoint.y, 1);
    }

    [Fact]
    public void BreakLetsGoAndTheHeroFliesOnWithItsSpeed()
    {
        using var w = new World();
        w.Hero.Shoot();
        w.Run(0.6f);
        Vector2 v = w.Hero.rigidBody2D.velocity;
        Vector3 p = w.Hero.transform.position;
        w.Hero.Break();
        Engine.Step();
        Assert.False(w.Hero.isHanging);
        Assert.Equal(v.x, w.Hero.rigidBody2D.velocity.x, 1);
        // One step is 0.02 s, so after letting go the hero moves by exactly its kept speed times
        // 0.02.
        Assert.Equal(p.x + v.x * 0.02f, w.Hero.transform.position.x, 1);
        Assert.True(v.x > 100);
    }

    [Fact]
    public void ShrinkReelsInExtendLetsOutUnExtendStops()
    {
        using var w = new World();
        w.Hero.Shoot();
        float start = w.Hero.ropeLength;
        w.Hero.shrink();
        w.Run(0.5f);
        // About 100 units in half a second, which is 200 units a second.
        Assert.InRange(w.Hero.ropeLength, start - 105, start - 95);
        w.Run(3);
        // Three more seconds would reel in a further 600, so the length stops at the minimum.
        Assert.Equal(Player.c_ropeMinLength, w.Hero.ropeLength);
        w.Hero.Extend();
        w.Run(0.5f);
        // Letting out runs at the same 200 units a second.
        Assert.Equal(Player.c_ropeMinLength + 100, w.Hero.ropeLength, 0);
        w.Hero.unExtend();
        float held = w.Hero.ropeLength;
        w.Run(0.5f);
        Assert.Equal(held, w.Hero.ropeLength);
    }

    [Fact]
    public void ActionsAreRecordedInOrderWithTheHerosState()
    {
        using var w = new World();
        var record = PlayerbackService.getInstance();
        record.startRecord();
        // Some presses make two records: down on the right gives Shoot and swingRight, up on the
        // right gives swingStop and Break, and the left-hand shot gives Shoot_left and swingLeft,
        // for nine in all.
        InputServer.instance.rightButtonEventDown();     // shoot forward, push right
        InputServer.instance.leftButtonDown();           // reel in
        w.Logic.currentTime = 1.5f;
        InputServer.instance.leftButtonUp();
        InputServer.instance.rightButtonEventUp();       // stop pushing, let go
        InputServer.instance.leftButtonDown2();
        InputServer.instance.rightButtonEventDown_left();
        Assert.Equal(new[] { OperaType.Shoot, OperaType.swingRight, OperaType.shrink, OperaType.stay, OperaType.swingStop, OperaType.Break, OperaType.Extend, OperaType.Shoot_left, OperaType.swingLeft },
            record.operationRecords.Select(r => r.operaType).ToArray());
        // The stay record, fourth in the list, takes the logic's current time at the moment it is
        // made.
        Assert.Equal(1.5f, record.operationRecords[3].currentTime);
        Assert.Equal(w.Hero.transform.localPosition, record.operationRecords.Last().pos);
        w.Logic.currentGameModel = GameModel.playRecord_mission;           // a replay takes no input
        InputServer.instance.rightButtonEventUp();
        // In replay mode the press adds nothing, so the count stays at nine.
        Assert.Equal(9, record.operationRecords.Count);
    }

    [Fact]
    public void PropsLastTheirTimeAndEndWithTheirEvents()
    {
        using var w = new World();
        var ended = new List<EventEnum>();
        // The handlers are kept in variables so that the finally block removes these same
        // delegates.
        Action<object[]> magnetEnd = a => ended.Add(EventEnum.MagnetEnd), coinEnd = a => ended.Add(EventEnum.MoreCoinEnd);
        GlobalEvent.AddEvent(EventEnum.MagnetEnd, magnetEnd);
        GlobalEvent.AddEvent(EventEnum.MoreCoinEnd, coinEnd);
        try
        {
            var props = w.Hero.m_propService;
            // Magnet lasts 1 s; more coin and invincible last 2 s each.
            props.AcquireProp(PropType.Magnet, 1);
            props.AcquireProp(PropType.MoreCoin, 2);
            props.AcquireProp(PropType.Invincible, 2);
            Assert.True(PropMagnet.s_isMagnet && PropMoreCoin.isMoreCoin);
            w.Hero.BeAttacked();
            Assert.True(w.Hero.isLive);                                     // invincible
            // After 1.1 s only the magnet has run out and raised its end event.
            w.Run(1.1f);
            Assert.False(PropMagnet.s_isMagnet);
            Assert.True(PropMoreCoin.isMoreCoin);
            Assert.Equal(new[] { EventEnum.MagnetEnd }, ended);
            // At 2.1 s the two 2-second props are over too, and their events follow in the order
            // they ended.
            w.Run(1);
            Assert.False(PropMoreCoin.isMoreCoin || props.IsHave(PropType.Invincible));
            Assert.Equal(new[] { EventEnum.MagnetEnd, EventEnum.MoreCoinEnd }, ended);
            props.AcquireProp(PropType.Quickness, 5);                       // the rope reels faster
            w.Hero.Shoot();
            float start = w.Hero.ropeLength;
            w.Hero.shrink();
            w.Run(0.5f);
            // About 150 units in half a second, 300 a second, against the normal 200.
            Assert.InRange(w.Hero.ropeLength, start - 155, start - 145);
        }
        finally
        {
            GlobalEvent.RemoveEvent(EventEnum.MagnetEnd, magnetEnd);
            GlobalEvent.RemoveEvent(EventEnum.MoreCoinEnd, coinEnd);
        }
    }

    [Fact]
    public void CoinsScoreFillTheEnergyAndComeToTheMagnet()
    {
        using var w = new World();
        var coins = w.Piece("coins", new Vector3(0, 690, 0));       // four coins around the hero
        w.Run(0.1f);
        Assert.Equal(2, GameData.GetCoinNum);                        // the two it touches
        // Two coins gave 400 energy, 200 each.
        Assert.Equal(400, GameData.MadRunEnergy);
        PropMoreCoin.isMoreCoin = true;
        PropMagnet.s_isMagnet = true;
        w.Run(1);
        // 2 + 2 × 2 = 6: the two remaining coins count double while more coin is on.
        Assert.Equal(6, GameData.GetCoinNum);                        // the other two flew to it, counted twice
        var gems = 0;
        // The event's first argument is read as the count shown.
        Action<object[]> info = a => gems = (int)a[0];
        GlobalEvent.AddEvent(EventEnum.ItemCollectInfo, info);
        w.Piece("itemCollector", Vector3.zero);
        w.Piece("diamond", new Vector3(0, 690, 0));
        w.Run(0.1f);
        GlobalEvent.RemoveEvent(EventEnum.ItemCollectInfo, info);
        Assert.Equal(1, GameData.GetDiamondNum);
        Assert.Equal(1, gems);
        coins.SetActive(false);
        coins.SetActive(true);                                       // used again: all shown
        // Enabling the piece again turns every coin's collider back on, including the ones already
        // collected.
        Assert.All(coins.GetComponentsInChildren<CoinService>(), c => Assert.True(c.GetComponent<Collider2D>().enabled));
    }

    [Fact]
    public void AHazardsHitKillsTheHeroAndIsRecorded()
    {
        using var w = new World();
        PlayerbackService.getInstance().startRecord();
        w.Hero.Shoot();
        w.Hero.BeAttacked();
        Assert.False(w.Hero.isLive);
        Assert.False(w.Logic.isStart);                               // GameLogicManager.PlayerDie
        Assert.Equal(OperaType.playerDie, PlayerbackService.getInstance().operationRecords.Last().operaType);
        // The hero comes back alive, in its start state and protected, at the height of 690 where
        // it started.
        w.Hero.setResurgence();                                      // back where the rope caught, protected
        Assert.True(w.Hero.isLive && w.Hero.isStartState && w.Hero.IsProtected());
        Assert.Equal(690, w.Hero.transform.position.y, 1);
    }

    [Fact]
    public void MonsterWaitsThenChasesFasterAndCatchesTheHero()
    {
        using var w = new World(GameModel.endlessModel);
        var m = w.Logic.monster;
        m.reset(true);
        Assert.True(m.gameObject.activeSelf);
        // The monster starts 1500 units left of the origin, moved back a further machineSize.
        Assert.Equal(-1500 - m.machineSize, m.transform.position.x, 1);
        w.Run(5);
        Assert.Equal(MonsterState.countDown, m.monsterCurrentState);     // the hero has not moved
        w.Hero.Break();
        // With gravity off the hero stays where it is after Break, so the monster cannot fall
        // behind a moving target.
        w.Hero.rigidBody2D.gravityScale = 0;                              // hold the hero still
        // The countdown reaches ready after 3.1 s and goes to Normal about a second later.
        w.Run(3.1f);
        Assert.Equal(MonsterState.ready, m.monsterCurrentState);
        w.Run(1);
        Assert.Equal(MonsterState.Normal, m.monsterCurrentState);
        // The monster's speed grows with the value passed in.
        Assert.True(m.GetSpeed(10000) > m.GetSpeed(0));
        Assert.False(m.isJudgeDie());
        m.changState(MonsterState.MadRun);
        m.transform.position = w.Hero.transform.position;
        Assert.False(m.isJudgeDie());                                     // no catch in a mad run
        m.changState(MonsterState.Normal);
        // Put 400 units behind the hero, the monster catches it within a second.
        m.transform.position = new Vector3(-400, 690, 0);
        w.Run(1);
        Assert.True(m.isJudgeDie());
        m.reset(false);
        // reset(false) hides the monster, as it is in level mode; Show brings it back.
        Assert.False(m.gameObject.activeSelf);                            // hidden in a level
        m.Show();
        Assert.True(m.gameObject.activeSelf);
    }

    [Fact]
    public void PlaybackHandsOutOperationsInOrderOnceAndLooksAhead()
    {
        var s = PlayerbackService.getInstance();
        // Operations due at 0.5, 1, 1 and 2 s, each typed by its index so that it can be told
        // apart.
        var ops = new[] { 0.5f, 1f, 1f, 2f }.Select((t, i) => new OperationRecord { currentTime = t, operaType = (OperaType)i }).ToList();
        var maps = new List<MapRecord> { new MapRecord { mapID = 3 }, new MapRecord { mapID = 1 } };
        s.LoadRecord(1, ops, maps);
        s.startPlayRecord();
        Assert.Null(s.loadOneOperationRecord(0.4f));
        // Looking ahead returns the next operation that is due but does not take it, so asking
        // again returns the same one.
        Assert.Same(ops[0], s.loadOneOperationRecordBYAhead(0.6f));
        Assert.Same(ops[0], s.loadOneOperationRecordBYAhead(0.7f));     // not taken by looking
        // Each call takes one due operation, oldest first, so three calls at 1 s use up all three
        // that are due by then.
        Assert.Same(ops[0], s.loadOneOperationRecord(1f));
        Assert.Same(ops[1], s.loadOneOperationRecord(1f));
        Assert.Same(ops[2], s.loadOneOperationRecord(1f));
        Assert.Null(s.loadOneOperationRecord(1f));
        // Looking ahead uses the same due test: nothing at 1.9 s and ops[3] at exactly 2 s.
        Assert.Null(s.loadOneOperationRecordBYAhead(1.9f));
        Assert.Same(ops[3], s.loadOneOperationRecordBYAhead(2f));
        // A late time still returns the next operation, and once the list is used up the answer is
        // null.
        Assert.Same(ops[3], s.loadOneOperationRecord(9f));
        Assert.Null(s.loadOneOperationRecord(9f));
        // Map records come out in list order until there are none left.
        Assert.Equal(3, s.loadOneMapRecord().mapID);
        Assert.Equal(1, s.loadOneMapRecord().mapID);
        Assert.Null(s.loadOneMapRecord());
        // Starting playback again rewinds both the operation and the map positions.
        s.startPlayRecord();                                             // from the start again
        Assert.Same(ops[0], s.loadOneOperationRecord(5f));
        Assert.Equal(3, s.loadOneMapRecord().mapID);
        // Recording clears the operations; the map added next is kept but is not handed out while
        // recording.
        s.startRecord();
        Assert.Empty(s.operationRecords);
        s.addMapRecord(new MapRecord { mapID = 7 });
        Assert.Null(s.loadOneMapRecord());                               // nothing plays while recording
        s.startPlayRecord();
        // In play mode an added operation is dropped, while the map recorded earlier now plays.
        s.addOperationRecord(OperaType.Shoot);                           // nothing recorded while playing
        Assert.Empty(s.operationRecords);
        Assert.Equal(7, s.loadOneMapRecord().mapID);
    }
}
