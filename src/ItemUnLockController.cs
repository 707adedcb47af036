using System;
using System.Collections.Generic;

/// <summary>
/// Unlocks parts of the player's look when their conditions are met: all the Halloween levels
/// passed unlock the event's rewards (the rows of ShowHallowmasAwardConfig), each part once.
/// </summary>
public class ItemUnLockController {
    private List<ShowHallowmasAwardConfig> hallowmasAwards;

    public void Initialize() {
        hallowmasAwards = ConfigDataManager.GetConfig<ShowHallowmasAwardConfig>();
    }

    /// <summary>
    /// Checks the conditions after a level is passed; the first part unlocked now goes to
    /// GameData.unlockItem for the pass window's tip.
    /// </summary>
    public void LevelPassCondition() {
        List<LevelData> levels;
        if (!UserData.playerLevelData.playerlevelMes.TryGetValue(LevelMapType.HallowmasType, out levels) || levels.Count == 0 || levels.Exists(l => !l.isPass)) {
            return;
        }
        PlayerPartUnlockDataController parts = Singleton<PlayerPartUnlockDataController>.Instance;
        foreach (ShowHallowmasAwardConfig award in hallowmasAwards) {
            PlayerPartType type = (PlayerPartType)Enum.Parse(typeof(PlayerPartType), award.playerPartType);
            if (!parts.IsUnlock(type, award.id)) {
                parts.Unlock(type, award.id);
                if (GameData.unlockItem == null) {
                    GameData.unlockItem = new UnlockCondition();
                    GameData.unlockItem.id = award.id;
                    GameData.unlockItem.playerPartType = type;
                }
            }
        }
    }
}
