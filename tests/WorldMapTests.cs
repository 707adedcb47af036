/*
 * Places single map pieces in a World, advances the engine clock, and checks what each hazard does
 * to the hero, using timings that bracket when the hit lands. Pieces come either from level data
 * through World.Piece or from Tuned, which sets script fields before the piece wakes. The
 * remaining tests round-trip a piece through MapObjectInfo and JSON, a plain object through
 * ScriptData, and the map settings and level lists through files written to a temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The hazards of the map pieces on the hero, and the map editor helpers.</summary>
public class WorldMapTests
{
    /// <summary>A piece whose script is set before it wakes, as a designer sets it in the inspector.</summary>
    static T Tuned<T>(string piece, Vector3 pos, Action<T> tune) where T : Component
    {
        // The holder is inactive while the copy is made, so the copy's own start-up code waits
        // until SetActive(true), after tune has set the fields it reads.
        var holder = new GameObject("holder");
        holder.SetActive(false);
        var made = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Map/" + piece), holder.transform);
        made.transform.position = pos;
        // Passing true lets the search find the script even though its object is not yet active.
        T script = made.GetComponentInChildren<T>(true);
        tune(script);
        holder.SetActive(true);
        // The holder stays in the scene; World.Dispose removes it because it was made after the
        // World took its snapshot.
        return script;
    }

    [Fact]
    public void ThrowPullsTheHeroToItsCentreAndThrowsIt()
    {
        using var w = new World();
        // Break first, so the hero is free and can be pulled in by the launcher.
        w.Hero.Break();
        w.Piece("throw", new Vector3(60, 690, 0));
        w.Run(0.1f);
        Assert.True(w.Hero.rigidBody2D.isKinematic);
        w.Run(0.5f);
        Assert.False(w.Hero.rigidBody2D.isKinematic);
        // 500 × cos 45° = 353.55, checked to whole units; the upward part is only required to pass
        // 250.
        Assert.Equal(353.6f, w.Hero.rigidBody2D.velocity.x, 0);          // 45 degrees, force 10 x 50
        Assert.True(w.Hero.rigidBody2D.velocity.y > 250);

        // a launcher tuned to 90 degrees and force 20 pulls for 1 s and throws straight up
        w.Hero.transform.position = new Vector3(2000, 690, 0);
        w.Hero.rigidBody2D.velocity = Vector2.zero;
        // Placed 60 units right of the moved hero, just like the first launcher, so that only the
        // angle and the force change.
        Tuned<Throw>("throw", new Vector3(2060, 690, 0), t => { t.n_throwForce = 20; t.n_throwAngles = 90; });
        // 0.7 s is still inside the 1 s pull; after 0.5 s more the hero has been thrown, all of it
        // upward, with force 20 giving more than 800.
        w.Run(0.7f);
        Assert.True(w.Hero.rigidBody2D.isKinematic);
        w.Run(0.5f);
        Assert.Equal(0, w.Hero.rigidBody2D.velocity.x, 0);
        Assert.True(w.Hero.rigidBody2D.velocity.y > 800);
    }

    [Fact]
    public void ChomperBitesTheHeroInItsReach()
    {
        using var w = new World();
        var chomper = w.Piece("chomper", new Vector3(0, 690, 0));
        // Still alive after 0.2 s but dead by 0.7 s, so the bite lands after a delay and not on
        // contact.
        w.Run(0.2f);
        Assert.True(w.Hero.isLive);
        w.Run(0.5f);
        Assert.False(w.Hero.isLive);
        Assert.True(chomper.GetComponentInChildren<Animator>().GetBool("isTrigger"));
    }

    [Fact]
    public void LaserBurnsTheHeroOnItsBeam()
    {
        using var w = new World();
        w.Piece("laser", new Vector3(-200, 1300, 0), LevelMapType.TraditionalForest, 7);   // beam to (0, 650)
        w.Hero.transform.position = new Vector3(-100, 950, 0);
        // The beam has not killed the hero by 0.8 s but has by 1.4 s.
        w.Run(0.8f);
        Assert.True(w.Hero.isLive);
        w.Run(0.6f);
        Assert.False(w.Hero.isLive);
        Assert.NotNull(GameObject.Find("fx_laster01"));                   // AttackColliderFX
    }

    [Fact]
    public void ALaserWithOnlyItsSecondPointFiresAtThatPoint()
    {
        using var w = new World();
        Tuned<laster>("laser", new Vector3(-200, 1300, 0), l => { l.Pos2 = new Vector3(-600, 650, 0); l.n_lifeTime = 0.5f; l.n_aniTime = 0.2f; });
        // The midpoint of (-200, 1300) and (-600, 650) is (-400, 975), 20 units above the hero.
        w.Hero.transform.position = new Vector3(-400, 955, 0);          // halfway along the beam
        w.Run(1.4f);
        Assert.False(w.Hero.isLive);
    }

    [Fact]
    public void ShootFiresBulletsThatKill()
    {
        using var w = new World();
        w.Piece("shoot", new Vector3(-600, 1330, 0), LevelMapType.TraditionalForest, 6);   // falls to y 700
        // The hero is placed directly below the shooter's x.
        w.Hero.transform.position = new Vector3(-600, 900, 0);
        w.Run(1);
        Assert.False(w.Hero.isLive);
    }

    [Fact]
    public void BushPlaysItsEffectWhenTouched()
    {
        using var w = new World();
        var bush = w.Piece("bush", new Vector3(1000, 690, 0));
        var leaves = bush.GetComponentInChildren<ParticleSystem>();
        // One step lets the bush start, so its particles are idle and not yet playing before the
        // hero comes near.
        Engine.Step();
        Assert.False(leaves.isPlaying);
        w.Hero.transform.position = new Vector3(1000, 690, 0);
        w.Run(0.1f);
        Assert.True(leaves.isPlaying);
    }

    [Fact]
    public void APieceTurnedIntoDataAndBackIsTheSame()
    {
        using var w = new World();
        var prefab = Resources.Load<GameObject>("Prefabs/Map/shoot");
        var parent = new GameObject("slot").transform;
        var a = Object.Instantiate(prefab, parent);
        a.name = "shoot";
        a.transform.localPosition = new Vector3(10, 20, 0);
        a.transform.localEulerAngles = new Vector3(0, 0, 30);
        a.transform.localScale = new Vector3(2, 2, 1);
        a.GetComponent<SpriteRenderer>().sortingOrder = 5;
        var s = a.GetComponent<Shoot>();
        s.v3_from = new Vector3(1, 2, 3); s.V3_to = new Vector3(4, 5, 6); s.n_flyTime = 1.5f; s.n_spaceTime = 3; s.n_rotaLoopTime = 0.5f;
        // Going through JSON means info holds only what a saved map would keep, not links to the
        // live object.
        var info = JsonUtility.FromJson<MapObjectInfo>(JsonUtility.ToJson(MapUtils.MapObjectChangeToMapObjectInfo(a)));
        // The entry and exit x lie 80 to either side of the piece's x of 10 at scale 2.
        Assert.Equal(new[] { -70f, 90f }, new[] { info.into_x, info.exit_x });
        var b = Object.Instantiate(prefab);
        // Applies the saved data to a fresh copy of the same prefab under the same parent.
        MapUtils.ChangeMonoBehaviourScripts(parent, b, info, true);
        Engine.Step();
        Assert.Same(parent, b.transform.parent);
        Assert.Equal(a.transform.localPosition, b.transform.localPosition);
        // Rotation is compared to two decimals, since the angle is read back from the transform as
        // a float.
        Assert.Equal(30, b.transform.localEulerAngles.z, 2);
        Assert.Equal(a.transform.localScale, b.transform.localScale);
        Assert.Equal(5, b.GetComponent<SpriteRenderer>().sortingOrder);
        // Single shows that the Shoot script was filled in place and not added a second time.
        var t = Assert.Single(b.GetComponents<Shoot>());
        Assert.Equal(new object[] { s.v3_from, s.V3_to, 1.5f, 3f, 0.5f }, new object[] { t.v3_from, t.V3_to, t.n_flyTime, t.n_spaceTime, t.n_rotaLoopTime });
        // The MapObject keeps the very info object it was built from, which the editor update
        // below relies on.
        Assert.Same(info, b.GetComponent<MapObject>().mapInfo);

        // the editor's update of a map from the pieces in the scene
        var map = new GameObject("map").AddComponent<MapTopInfoObject>();
        // The model lists b plus an entry with no root; after the update only one entry remains,
        // the info held by b's MapObject.
        var model = new MapModelInfo { root = parent.gameObject, mapObjectInfos = { new MapObjectInfo { root = b }, new MapObjectInfo() } };
        map.mapInformation = new MapInformation { mapModelInfos = { new MapDifficultyLevelInfo { root = parent.gameObject, mapModelInfos = { model } } } };
        MapUtils.UpdateMapDataInEditor(map.transform);
        Assert.Same(info, Assert.Single(map.mapInformation.mapModelInfos[0].mapModelInfos[0].mapObjectInfos));
        var backgrounds = new List<GameObject>();
        MapUtils.LoadMapBackground(new List<string> { "bg_far", "bg_near_0" }, backgrounds);
        Engine.Step();
        // One background object is loaded for each name after a step.
        Assert.Equal(2, backgrounds.Count);
    }

    /// <summary>
    /// One field of each kind that ScriptData must carry: a constant, lists of strings and vectors,
    /// an enum, a Color, a PersistentCall and an int list.
    /// </summary>
    public class Kinds
    {
        public const int Most = 3;
        public List<string> names = new List<string>();
        public List<Vector3> points = new List<Vector3>();
        public EventTriggerType trigger;
        public Color tint;
        public PersistentCall call;
        public List<int> none = new List<int>();
    }

    [Fact]
    public void FieldsOfEveryKindAreSavedAndRestored()
    {
        var a = new Kinds { names = { "a", "b" }, points = { new Vector3(1, 2, 3) }, trigger = EventTriggerType.PointerUp, tint = new Color(0.5f, 0.25f, 1, 1), call = new PersistentCall { methodName = "Button_play" } };
        var data = new ScriptData();
        data.Initialize(a);
        // b starts with none set to null; the restored empty list gives it Count 0 instead of
        // leaving it null.
        var b = new Kinds { none = null };
        // The ScriptData goes through JSON first, so the values must survive JsonUtility before
        // SetValue writes them into b.
        JsonUtility.FromJson<ScriptData>(JsonUtility.ToJson(data)).SetValue(b);
        Assert.Equal(new object[] { "a b", new Vector3(1, 2, 3), EventTriggerType.PointerUp, a.tint, "Button_play", 0 },
            new object[] { string.Join(" ", b.names), Assert.Single(b.points), b.trigger, b.tint, b.call.methodName, b.none.Count });
    }

    [Fact]
    public void SavedMapSettingsAndLevelListsReadBackEqual()
    {
        // The first Init points at the project so both controller singletons load the real data;
        // the second Init redirects saves to a fresh folder so project files are never
        // overwritten.
        Engine.Init(Game.Root, Path.GetTempPath());
        var settings = MapSettingDataController.Instance;
        var levels = LevelMapController.Instance;
        string tmp = Path.Combine(Path.GetTempPath(), "world-save-" + System.Guid.NewGuid().ToString("N"));
        Engine.Init(tmp, tmp);
        try
        {
            settings.mapLevelSettingData.TopBoundary_Y = 1234.5f;
            settings.SaveMapSettingData(MapdataType.Normal);
            settings.SaveMapSettingData(MapdataType.Level);
            levels.SaveLevelSimpleData();
            // Each save lands under the temp folder's Resources as the data path plus .json.
            System.Func<string, string> file = p => File.ReadAllText(Path.Combine(tmp, "Resources", p + ".json"));
            // The normal settings are saved unchanged and must read back with identical JSON.
            Assert.Equal(JsonUtility.ToJson(settings.mapSettingData), JsonUtility.ToJson(AssetDataUtils.ChangeTextToListClassData<MapSettingData>(file("Data/Map/MapSettingData"))[0]));
            var level = AssetDataUtils.ChangeTextToListClassData<MapSettingData>(file("Data/Map/MapLevelSettingData"))[0];
            Assert.Equal(1234.5f, level.TopBoundary_Y);
            Assert.Equal(settings.mapLevelSettingData.mapModelSize, level.mapModelSize);
            foreach (var type in new[] { LevelMapType.TraditionalForest, LevelMapType.HallowmasType })
            {
                var back = AssetDataUtils.ChangeTextToListClassData<LevelSimpleData>(file(PathManager.GetOriginalPathData("LevelSimpleData_" + type)));
                Assert.Equal(levels.simpleDataList[type].Select(JsonUtility.ToJson), back.Select(JsonUtility.ToJson));
            }
        }
        finally
        {
            // Points back at the project and reloads, so the 1234.5 boundary does not stay in the
            // shared settings singleton for later tests.
            Engine.Init(Game.Root, tmp);
            settings.LoadMapSettingData();
        }
    }
}
