/*
 * Tracks, per map type, the player's progress on each level and the rules for unlocking and
 * replacing it. Progress is loaded from one file per map, sorted by ID and padded with locked
 * placeholders up to the level count from LevelMapController. As a result a level's list position
 * equals its ID, and the unlock methods rely on this when they index the list. Unlocking takes the
 * highest unlocked level, checks that it is passed and that stars or diamonds suffice, then resets
 * the next level to unlocked, unpassed and starless. Saving writes only unlocked levels, and
 * locked ones are rebuilt as placeholders on the next load.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerLevelData {
	/// <summary>
	/// Keyed by map type; a type that was not loaded makes the methods below throw
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<LevelMapType, List<LevelData>> playerlevelMes = new Dictionary<LevelMapType, List<LevelData>>();
	public const int starNumEveryLevel = 3;
	public int unLockLevel;
	private LevelHighScorePlayer levelHighScorePlayer;
	public PlayerLevelData() {
	}

	public LevelHighScorePlayer LevelHighScorePlayer {
		get { return levelHighScorePlayer; } 
		// Every assignment dispatches UpdateLevelHighScorePlayer, even when the value is
		// unchanged.
		set {
			levelHighScorePlayer = value;
			GlobalEvent.DispatchEvent(EventEnum.UpdateLevelHighScorePlayer, levelHighScorePlayer);
		}
	}

	/// <summary>
	/// 获取玩家拥有的星星数量
	/// </summary>
	/// <returns>The player have star number.</returns>
	public int GetPlayerHaveStarNumber(LevelMapType mtype) {
		int m = 0;
		for (int i = 0; i < playerlevelMes[mtype].Count; i++) {
			m += playerlevelMes[mtype][i].getStarNum;
		}
		return m;
	}

	/// <summary>
	/// 获取总的星星数量
	/// </summary>
	/// <returns>The all star number.</returns>
	public int GetAllStarNumber(LevelMapType mtype) {
		// Example: 20 levels give 3 × 20 = 60 possible stars.
		return starNumEveryLevel * playerlevelMes[mtype].Count;
	}

	/// <summary>
	/// 获取玩家相应的关卡数据
	/// </summary>
	/// <returns>The player level data.</returns>
	/// <param name="levelID">Level I.</param>
	public LevelData GetLevelDataFromLists(List<LevelData> lsits, int levelID) {
		for (int i = 0; i < lsits.Count; i++) {
			if (lsits[i].levelID == levelID) {
				return lsits[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 替换玩家关卡信息
	/// </summary>
	/// <returns><c>true</c>, if player level data was replaced, <c>false</c> otherwise.</returns>
	/// <param name="data">Data.</param>
	public bool ReplacePlayerLevelData(LevelMapType mtype, LevelData data) {
		// A new record replaces the stored one when it unlocks the level, passes it for the first
		// time, or passes it again in less time. Example: both passed, stored useTime 40 and new
		// useTime 35, so the new record replaces the old. An ID not in the list returns true
		// without adding anything.
		for (int i = 0; i < playerlevelMes[mtype].Count; i++) {
			if (playerlevelMes[mtype][i].levelID == data.levelID) {
				LevelData oldData = playerlevelMes[mtype][i];
				if ((oldData.isLock && !data.isLock) ||
					(!oldData.isPass && data.isPass) ||
					(oldData.isPass && data.isPass && oldData.useTime > data.useTime)
				) {
					playerlevelMes[mtype][i] = data;
					return true;
				}
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 比較兩個數據，判斷兩個數據是否能夠在打批量賦值時替換
	/// </summary>
	/// <returns><c>true</c>, if replaced was caned, <c>false</c> otherwise.</returns>
	/// <param name="oldOne">Old one.</param>
	/// <param name="data">Data.</param>
	public bool CanReplaceLevelData(LevelData oldOne, LevelData newOne) {
		// Identical records, compared by EqualsTo, count as replaceable; otherwise the IDs must
		// match and the same rules as ReplacePlayerLevelData apply.
		if (oldOne.EqualsTo(newOne)) {
			return true;
		} else {
			if (oldOne.levelID == newOne.levelID) {
				if ((oldOne.isLock && !newOne.isLock) ||
					(!oldOne.isPass && newOne.isPass) ||
					(oldOne.isPass && newOne.isPass && oldOne.useTime > newOne.useTime)
				) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 获取当前已解锁的那个最大关卡
	/// </summary>
	/// <returns>The unlock top level data.</returns>
	public LevelData GetUnlockTopLevelData(LevelMapType mtype) 
	{
		// Starts at 0, so with no unlocked level the entry at position 0 is returned. The result
		// is read by position, so list index and levelID must agree.
		int topLevelID = 0;
		for (int i = 0; i < playerlevelMes[mtype].Count; i++) {
			LevelData temp = playerlevelMes[mtype][i];
			if(!temp.isLock && temp.levelID >= topLevelID)
			{
				topLevelID = temp.levelID;
			}
		}
		return playerlevelMes[mtype][topLevelID];
	}
	/// <summary>
	/// 解锁下一关卡，如果能够解锁返回下一关数据，如果不能够解锁返回null
	/// </summary>
	/// <returns>The next level.</returns>
	public LevelData UnlockNextLevelUseStarNumber(LevelMapType mtype) 
	{
		LevelData topLevelData = GetUnlockTopLevelData(mtype);
		int nextLevelID = topLevelData.levelID + 1;
		LevelData nextLevelData = GetLevelDataFromLists(playerlevelMes[mtype], nextLevelID);
		MapModelInfo mmp = LevelMapController.Instance.GetMapLevelData(mtype, nextLevelID);
		// Example: top level 4 passed, 12 stars owned, level 5 needs 10, so level 5 is unlocked.
		// The next level's map data is read from its file on every call.
		if (nextLevelData != null && mmp != null && nextLevelID < playerlevelMes[mtype].Count &&       
															topLevelData.isPass && GetPlayerHaveStarNumber(mtype) >= mmp.unLockStarNumber) {
			
			playerlevelMes[mtype][nextLevelID].isLock = false;
			playerlevelMes[mtype][nextLevelID].isPass = false;
			playerlevelMes[mtype][nextLevelID].getStarNum = 0;

			return playerlevelMes[mtype][nextLevelID];
		} 
		return null;
	}

	/// <summary>
	/// 解锁下一关卡，如果能够解锁返回下一关数据，如果不能够解锁返回null
	/// </summary>
	/// <returns>The next level.</returns>
	public LevelData UnlockNextLevelUseDiamond(LevelMapType mtype, int diamondNumber) 
	{
		int nextLevelID = GetUnlockTopLevelData(mtype).levelID + 1;
		LevelData nextLevelData = GetLevelDataFromLists(playerlevelMes[mtype], nextLevelID);
		// Unlocks when the next level exists, the top unlocked level is passed, and the player's
		// diamond balance is at least diamondNumber.
		if (nextLevelData != null && GetUnlockTopLevelData(mtype).isPass && UserData.DiamondNumber >= diamondNumber) {

			playerlevelMes[mtype][nextLevelID].isLock = false;
			playerlevelMes[mtype][nextLevelID].isPass = false;
			playerlevelMes[mtype][nextLevelID].getStarNum = 0;

			return playerlevelMes[mtype][nextLevelID];
		} 
		return null;
	}

	/// <summary>
	/// 保證每張地圖都從0開始
	/// </summary>
	/// <param name="mtype">Mtype.</param>
	public void GetAllPlayerLevelData(LevelMapType mtype) 
	{
		List<LevelData> temps = new List<LevelData>();
		int allCount = LevelMapController.Instance.simpleDataList[mtype].Count;

		for (int i = 0; i < allCount; i++) {
			LevelData LD = new LevelData();
			LD.levelID = i;
			LD.isLock = true;
			LD.isPass = false;
			LD.getStarNum = 0;
			
			temps.Add(LD);
		}

		// Example: 30 levels and 5 loaded records give those 5 records followed by locked
		// placeholders for IDs 5 to 29. This assumes the loaded records are sorted and hold IDs 0
		// to N-1; more records than levels makes RemoveRange throw.
		temps.RemoveRange(0, playerlevelMes[mtype].Count);
		temps.InsertRange(0, playerlevelMes[mtype]);

		playerlevelMes[mtype] = temps;
	}

	/// <summary>
	/// 批量修改数据接口
	/// </summary>
	/// <param name="allList">All list.</param>
	/// <param name="otherDatas">Other datas.</param>
	public List<LevelData> MixLevelDatas(List<LevelData> allList, List<LevelData> otherDatas) 
	{
		List<LevelData> notReplacedList = new List<LevelData>();

		// allList is changed in place: a record with the same ID replaces an entry when
		// CanReplaceLevelData allows it. Entries kept because the new record was rejected, or
		// because no record matched, are returned. Only the first record with that ID in
		// otherDatas is considered.
		for (int a = 0; a < allList.Count; a++) {
			bool hadOld = false;
			for (int b = 0; b < otherDatas.Count; b++) {
				if (allList[a].levelID == otherDatas[b].levelID) {
					hadOld = true;
					if (CanReplaceLevelData(allList[a], otherDatas[b])) {
						allList[a] = otherDatas[b];
					} else {
						notReplacedList.Add(allList[a]);
					}
					break;
				}
			}
			if (!hadOld) {
				notReplacedList.Add(allList[a]);
			}
		}
			
		return notReplacedList;
	}

	/// <summary>
	/// 把当前玩家未锁住的关卡另存储到本地(如果当前玩家存在关卡的话)
	/// </summary>
	public void SavePlayerLevelDataToLocal()
	{
		foreach (KeyValuePair<LevelMapType, List<LevelData>> item in playerlevelMes)
		{	
			// The map type is appended to the player file path, giving one file per map.
			string path = PathConfigManager.GetPlayerMapLevelDataJsonFilePath("player") + "_" + item.Key;
			List<LevelData> savelevels = new List<LevelData>();

			for (int i = 0; i < item.Value.Count; i++) {
				// Null and locked entries are left out; loading restores them as locked
				// placeholders.
				if (item.Value[i] != null && !item.Value[i].isLock) {
					savelevels.Add(item.Value[i]);
				}
			}
			savelevels.Sort();
			AssetDataUtils.SaveAssetDataToJsonFile(savelevels, path, AssetsLoadSaveType.PersistentAssets);
		}
	}
	/// <summary>
	/// 从本地加载玩家数据到内存
	/// </summary>
	public void LoadPlayerLevelDataFromLocal() 
	{
		// Clearing first lets the Add calls below run again without repeated-key errors.
		playerlevelMes.Clear();

		List<LevelMapType> loadFiles = new List<LevelMapType>();
		loadFiles.Add(LevelMapType.TraditionalForest);
		loadFiles.Add(LevelMapType.HallowmasType);

		foreach (var item in loadFiles)
		{
			string path = PathConfigManager.GetPlayerMapLevelDataJsonFilePath("player") + "_" + item;
			path = Application.persistentDataPath + "/" + path;
			string info = ResourcesManager.LoadSaveFile(path);
			List<LevelData> levels = AssetDataUtils.ChangeTextToListClassData<LevelData>(info);
			levels.Sort();
			playerlevelMes.Add(item, levels);
			// Padding uses LevelMapController.Instance, which loads the level lists on first use.
			GetAllPlayerLevelData(item);
			LevelData ld = GetLevelDataFromLists(playerlevelMes[item], 0);
			// The first level is always made playable after loading.
			if (ld != null && ld.isLock) {
				ld.isLock = false;
			}
		}

	
	}


}
[System.Serializable]
public class LevelData : System.IComparable<LevelData>
{
	public int levelID;
	public bool isLock;
	public bool isPass;
	public int getStarNum;
	public int useTime;
	public int getPoint;

	public LevelData() { }

	/// <summary>
	/// Used by List.Sort when saving and loading to order records by levelID.
	/// </summary>
	public int CompareTo(LevelData other)
	{
		return levelID.CompareTo(other.levelID);
	}

	/// <summary>
	/// getPoint is not compared, so two records that differ only in points count as equal.
	/// </summary>
	public bool EqualsTo(LevelData other) {
		if (levelID == other.levelID &&
			isLock == other.isLock &&
			isPass == other.isPass &&
			getStarNum == other.getStarNum &&
			useTime == other.useTime
		) {
			return true;
		} else {
			return false;
		}
	}
}
/// <summary>
/// Level high score player.
/// 
/// 世界记录类，该类存储了世界记录数据
/// </summary>
public class LevelHighScorePlayer {
	public string id;
	public int levelID;
	public string nickName;
	public string headIcon;
	public int timeCost;
	public LevelHighScorePlayer() {
	}
}
