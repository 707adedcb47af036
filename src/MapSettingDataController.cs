/*
 * Holds two map setting records, one for normal levels and one for challenge levels, behind a
 * lazily created single instance. The first read of Instance loads both records from their
 * configured JSON files. The properties allow replacing either record, and SaveMapSettingData
 * writes one of them back to the file chosen by MapdataType.
 */
using UnityEngine;

public class MapSettingDataController
{
	//普通关卡生成数据
	private MapSettingData _mapSettingData = new MapSettingData();
	//挑战关卡生成的数据
	private MapSettingData _mapLevelSettingData = new MapSettingData();

	/// <summary>
	/// Private, so Instance is the only way to get an object and loading always runs first.
	/// </summary>
	private MapSettingDataController() { }

	#region 唯一类
	private static MapSettingDataController instance = null;
	public static MapSettingDataController Instance {
		get {
			if (instance == null) {
				instance = new MapSettingDataController ();
				instance.LoadMapSettingData ();
			}
			return instance;
		}
	}
	#endregion

	#region 属性

	public MapSettingData mapSettingData {
		get { 
			return _mapSettingData;
		}
		set {
			_mapSettingData = value;
		}
	}

	public MapSettingData mapLevelSettingData {
		get {
			return _mapLevelSettingData;
		} 
		set {
			_mapLevelSettingData = value;
		}
	}
	#endregion

	#region 方法
	/// <summary>
	/// 载入普通关卡和挑战关卡信息
	/// </summary>
	public void LoadMapSettingData()
	{
		_mapSettingData = LoadFile (Config.mapSettingJsonFileName);
		_mapLevelSettingData = LoadFile (Config.mapLevelSettingJsonFileName);
	}

	/// <summary>
	/// 获取文件数据
	/// </summary>
	/// <returns>The file.</returns>
	/// <param name="jsonFileName">Json file name.</param>
	public MapSettingData LoadFile (string jsonFileName)
	{
		string path = PathConfigManager.GetMapSetingJsonFileResourcePath (jsonFileName);
		// Only the first record in the file is used; an empty list makes the indexer throw.
		return AssetDataUtils.LoadJsonFileToAssetData<MapSettingData> (path) [0];
	}

	public void SaveMapSettingData (MapdataType type)
	{
		string path = string.Empty;
		// A type other than Normal or Level writes nothing.
		if (type == MapdataType.Normal) {
			path = PathConfigManager.GetMapSetingJsonFileResourcePath (Config.mapSettingJsonFileName);
			AssetDataUtils.SaveAssetDataToJsonFile (_mapSettingData, path, AssetsLoadSaveType.ResourcesAssets);
		} else if (type == MapdataType.Level) {
			path = PathConfigManager.GetMapSetingJsonFileResourcePath (Config.mapLevelSettingJsonFileName);
			AssetDataUtils.SaveAssetDataToJsonFile (_mapLevelSettingData, path, AssetsLoadSaveType.ResourcesAssets);
		}
	}
	#endregion
}
