/*
 * Keeps, per map type, the list of level entries (ID plus data path) read from JSON, and turns a
 * map type and level ID into that level's map model. The first read of Instance creates the object
 * and loads the lists for both map types, so later lookups can index simpleDataList directly.
 * GetMapLevelData chains GetLevelSimpleData with a file read of the entry's path, and
 * SaveLevelSimpleData writes the in-memory lists back under the same file names.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelMapController
{
	//每一个地图都有对于的数据
	public Dictionary<LevelMapType, List<LevelSimpleData>> simpleDataList = new Dictionary<LevelMapType, List<LevelSimpleData>>();

	#region 唯一类

	static LevelMapController instance = null;
	public static LevelMapController Instance {
		get {
			if (instance == null) {
				instance = new LevelMapController ();
				instance.LoadLevelSimpleData ();
			}
			return instance;
		}
	}

	#endregion

	#region 加载和保存所有地图的关卡数据文件

	/// <summary>
	/// File names are built from the enum name, e.g. "LevelSimpleData_TraditionalForest".
	/// Dictionary.Add throws ArgumentException on a repeated key, so a second call on the same
	/// instance fails.
	/// </summary>
	public void LoadLevelSimpleData ()
	{
		string simpleDataName = "LevelSimpleData_" + LevelMapType.TraditionalForest;
		string simpleDataPath = PathManager.GetOriginalPathData (simpleDataName);	
		simpleDataList.Add (LevelMapType.TraditionalForest, AssetDataUtils.LoadJsonFileToAssetData<LevelSimpleData> (simpleDataPath));

		simpleDataName = "LevelSimpleData_" + LevelMapType.HallowmasType;
		simpleDataPath = PathManager.GetOriginalPathData (simpleDataName);	
		simpleDataList.Add (LevelMapType.HallowmasType, AssetDataUtils.LoadJsonFileToAssetData<LevelSimpleData> (simpleDataPath));
	}

	public void SaveLevelSimpleData ()
	{
		string simpleDataName = "LevelSimpleData_" + LevelMapType.TraditionalForest;
		string simpleDataPath = PathManager.GetOriginalPathData (simpleDataName);
		AssetDataUtils.SaveAssetDataToJsonFile (simpleDataList [LevelMapType.TraditionalForest], simpleDataPath, AssetsLoadSaveType.ResourcesAssets);

		simpleDataName = "LevelSimpleData_" + LevelMapType.HallowmasType;
		simpleDataPath = PathManager.GetOriginalPathData (simpleDataName);
		AssetDataUtils.SaveAssetDataToJsonFile (simpleDataList [LevelMapType.HallowmasType], simpleDataPath, AssetsLoadSaveType.ResourcesAssets);
	}
	#endregion

	/// <summary>
	/// 通过地图种类和资源Path获取地图简单数据
	/// </summary>
	/// <returns>The level simple data.</returns>
	/// <param name="mtype">Mtype.</param>
	/// <param name="levelID">Level I.</param>
	public LevelSimpleData GetLevelSimpleData (LevelMapType mtype, int levelID)
	{
		// Linear scan that returns the first entry whose levelID matches, or null when none does.
		for (int i = 0; i < simpleDataList [mtype].Count; i++) {
			if (simpleDataList [mtype] [i].levelID == levelID) {
				return simpleDataList [mtype] [i];
			}
		}
		return null;
	}
		
	/// <summary>
	/// 根据地图种类和关卡ID获取地图具体数据
	/// </summary>
	/// <returns>The map level data.</returns>
	/// <param name="mtype">Mtype.</param>
	/// <param name="levelID">Level I.</param>
	public MapModelInfo GetMapLevelData(LevelMapType mtype, int levelID)
	{
		return GetMapLevelData(GetLevelSimpleData(mtype, levelID));
	}

	/// <summary>
	/// 通过地图的简单数据获取地图具体数据
	/// </summary>
	/// <returns>The map level data.</returns>
	/// <param name="lsd">Lsd.</param>
	public MapModelInfo GetMapLevelData (LevelSimpleData lsd) 
	{
		// A null entry, such as an unknown level ID passed through the overload above, gives null
		// without reading any file.
		if (lsd == null) {
			return null;
		}
		List<MapModelInfo> mmps = AssetDataUtils.LoadJsonFileToAssetData<MapModelInfo> (lsd.path);
		// Only the first model in the file is used; an empty result logs an error and yields null.
		if (mmps.Count > 0) {
			return mmps[0];
		} else {
			Debug.LogError("获取关卡数据失败！");
		}
		return null;
	}
}
