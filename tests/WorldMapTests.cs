using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The hazards of the map pieces on the hero, and the map editor helpers.</summary>
public class WorldMapTests
{
    [Fact]
    public void ThrowPullsTheHeroToItsCentreAndThrowsIt()
    {
        using var w = new World();
        w.Hero.Break();
        w.Piece("throw", new Vector3(60, 690, 0));
        w.Run(0.1f);
        Assert.True(w.Hero.rigidBody2D.isKinematic);
        w.Run(0.5f);
        Assert.False(w.Hero.rigidBody2D.isKinematic);
        Assert.Equal(353.6f, w.Hero.rigidBody2D.velocity.x, 0);          // 45 degrees, force 10 x 50
        Assert.True(w.Hero.rigidBody2D.velocity.y > 250);
    }

    [Fact]
    public void ChomperBitesTheHeroInItsReach()
    {
        using var w = new World();
        var chomper = w.Piece("chomper", new Vector3(0, 690, 0));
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
        w.Run(0.8f);
        Assert.True(w.Hero.isLive);
        w.Run(0.6f);
        Assert.False(w.Hero.isLive);
        Assert.NotNull(GameObject.Find("fx_laster01"));                   // AttackColliderFX
    }

    [Fact]
    public void ShootFiresBulletsThatKill()
    {
        using var w = new World();
        w.Piece("shoot", new Vector3(-600, 1330, 0), LevelMapType.TraditionalForest, 6);   // falls to y 700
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
        var info = JsonUtility.FromJson<MapObjectInfo>(JsonUtility.ToJson(MapUtils.MapObjectChangeToMapObjectInfo(a)));
        Assert.Equal(new[] { -70f, 90f }, new[] { info.into_x, info.exit_x });
        var b = Object.Instantiate(prefab);
        MapUtils.ChangeMonoBehaviourScripts(parent, b, info, true);
        Engine.Step();
        Assert.Same(parent, b.transform.parent);
        Assert.Equal(a.transform.localPosition, b.transform.localPosition);
        Assert.Equal(30, b.transform.localEulerAngles.z, 2);
        Assert.Equal(a.transform.localScale, b.transform.localScale);
        Assert.Equal(5, b.GetComponent<SpriteRenderer>().sortingOrder);
        var t = Assert.Single(b.GetComponents<Shoot>());
        Assert.Equal(new object[] { s.v3_from, s.V3_to, 1.5f, 3f, 0.5f }, new object[] { t.v3_from, t.V3_to, t.n_flyTime, t.n_spaceTime, t.n_rotaLoopTime });
        Assert.Same(info, b.GetComponent<MapObject>().mapInfo);

        // the editor's update of a map from the pieces in the scene
        var map = new GameObject("map").AddComponent<MapTopInfoObject>();
        var model = new MapModelInfo { root = parent.gameObject, mapObjectInfos = { new MapObjectInfo { root = b }, new MapObjectInfo() } };
        map.mapInformation = new MapInformation { mapModelInfos = { new MapDifficultyLevelInfo { root = parent.gameObject, mapModelInfos = { model } } } };
        MapUtils.UpdateMapDataInEditor(map.transform);
        Assert.Same(info, Assert.Single(map.mapInformation.mapModelInfos[0].mapModelInfos[0].mapObjectInfos));
        var backgrounds = new List<GameObject>();
        MapUtils.LoadMapBackground(new List<string> { "bg_far", "bg_near_0" }, backgrounds);
        Engine.Step();
        Assert.Equal(2, backgrounds.Count);
    }

    [Fact]
    public void SavedMapSettingsAndLevelListsReadBackEqual()
    {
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
            System.Func<string, string> file = p => File.ReadAllText(Path.Combine(tmp, "Resources", p + ".json"));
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
            Engine.Init(Game.Root, tmp);
            settings.LoadMapSettingData();
        }
    }
}
