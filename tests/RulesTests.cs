/*
 * Checks two rules that need no scene and no server: the number of stars for a share of time used,
 * and replacing a level result only with a better one. The assembly attribute turns off parallel
 * runs for every test class here, since they share static game state and one server port.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Rules of the first commit that need nothing of what was missing.</summary>
public class RulesTests
{
    [Fact]
    public void StarsFollowTheShareOfTimeUsed()
    {
        var logic = new GameObject("logic").AddComponent<GameLogicManager>();
        // Traced through these points: 0.5 gives 3 stars, 0.4 and 0.35 give 2, 0.1 gives 1 and 0
        // gives 0, so the 3-star boundary lies above 0.4.
        Assert.Equal(3, logic.GetStarNumber(0.5f));
        Assert.Equal(2, logic.GetStarNumber(0.4f));
        Assert.Equal(2, logic.GetStarNumber(0.35f));
        Assert.Equal(1, logic.GetStarNumber(0.1f));
        Assert.Equal(0, logic.GetStarNumber(0f));
    }

    [Fact]
    public void LevelResultReplacesOnlyABetterOne()
    {
        var data = new PlayerLevelData();
        var old = new LevelData { levelID = 2, isLock = false, isPass = true, useTime = 3000, getStarNum = 2 };
        data.playerlevelMes[LevelMapType.TraditionalForest] = new System.Collections.Generic.List<LevelData> { old };
        // A time of 3500 is slower than the stored 3000, so it is refused; 2500 is faster, so it
        // replaces the stored result in place.
        Assert.False(data.ReplacePlayerLevelData(LevelMapType.TraditionalForest, new LevelData { levelID = 2, isPass = true, useTime = 3500 }));
        Assert.True(data.ReplacePlayerLevelData(LevelMapType.TraditionalForest, new LevelData { levelID = 2, isPass = true, useTime = 2500 }));
        Assert.Equal(2500, data.playerlevelMes[LevelMapType.TraditionalForest][0].useTime);
    }
}
