/*
 * Builds and scrolls the level around the player. In endless, PVP and endless-replay modes it
 * picks maps by difficulty and distance; other modes queue one map from level data, or read maps
 * from a replay record. Each frame, Update advances the player distance, scrolls the parallax
 * background layers, spawns queued map objects as the player nears them, releases those far
 * behind, and moves the border. Objects are spawned under the mapCreatChildList parents, which
 * nextParent rotates as a ring, and are tracked in two lists chosen by parent index. LoadPrefab
 * must run before either Init, which resets state, and gameStart then enables updating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using model;
using FactoryModel;

public class MapManager : MonoBehaviour
{
    public static MapManager instance = null;
    public GameObject Player
    {
        // Resolved lazily on first read: the guide object when GuideService.isGuide is set,
        // otherwise the "player" child of this user's multiplayer object. The result is cached
        // until the setter replaces it.
        get
        {
            if (player == null)
            {
                if (GuideService.isGuide)
                {
                    player = GuideService.getInstance().guide.gameObject;
                }
                else
                {
                    player = MultiplayerObjectManager.GetPlayerObject(UserData.characterID, true).transform.Find("player").gameObject;
                }
            }
            return player;
        }
        set
        {
            player = value;
        }
    }
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Style whose background layers are shown. It starts as None, so the first ChangeBGAnim call
    /// with a real style fades out every layer not of that style.
    /// </summary>
    private mapStyle CurrentMapStyle = mapStyle.None;
    /// <summary>
    /// 地图的路径预设根目录
    /// </summary>
    public Transform mapCreatParent;       //地图的预设路径根目录. 
    public List<midSceneData> midSceneDataList = new List<midSceneData>();          //中景信息列表.

    public GameObject startZuDang;
    /// <summary>
    /// 界限
    /// </summary>
    public Transform border;

    /// <summary>
    /// Bumped in mapLogic each time the max distance passes MapPos * mapSpace; it also drives
    /// difficultyLogic and where nextParent places the load parent.
    /// </summary>
    private int MapPos;             //x 轴坐标偏移的地图数量.
    private MapInformation mapInformation;
    private MapModelInfo CurrentMapInfo;                         //当前地图信息.

    /// <summary>
    /// Index of the parent that receives new objects. currentUnLoadSceneID trails it and names the
    /// parent whose objects are released. They start at 0 and 1, and nextParent advances both by
    /// one, wrapping at mapCreatChildList.Count.
    /// </summary>
    private int currentLoadSceneID;             //当前加载地图的场景ID 

    /// <summary>
    /// Copies of pending object infos, each bound to its parent through root; mapLoadLogic spawns
    /// and removes them as the player approaches.
    /// </summary>
    private List<MapObjectInfo> nextMapInfos = new List<MapObjectInfo>();       //下张地图信息。

    /// <summary>
    /// Only two lists exist: getCreatMapObject maps ID 0 to this one and any other ID to the next.
    /// </summary>
    private List<MapObject> creatMapObjectList_0 = new List<MapObject>();                       //地图对象集合 0（单地图）
    private List<MapObject> creatMapObjectList_1 = new List<MapObject>();                       //地图对象集合 2 （双地图）
    private int currentUnLoadSceneID = 1;
    public List<Transform> mapCreatChildList = new List<Transform>();

    private int currentMission;
    public bool isStart;
    private GameObject player;
    public float currentPlayerMaxDistance;              //角色走过的最远距离.
    private float currentPlayerDistance;                //当前角色位置.
    private float screenLoadSpace = 300f;      // 加载地图的间隔提前量.
    private int currentDifficultyLevel;      // 当前的难度等级
    private GameObject luoShiPerfab;        // 界限预设
    
    private float BGChangeTime = 3f;      // 背景过度时间
    public float mapSpace = 2732f;      // 单地图场景的长度
    public int luoShiCount = 2;        // 界限落石的数量
    public float luoShiSpace = 1000f;    // 两个界限落石的间距
    private List<GameObject> luoShiList = new List<GameObject>();      //  界限落石

    private mapStyle lastStyle;                 //上张地图的风格
    private midSceneData midDataTmp;            //临时存储的场景数据.

    /// <summary>
    /// Maps of the current difficulty not yet picked. getEndlessMap removes each pick, so maps
    /// don't repeat until refeshBackMapInfos refills the list.
    /// </summary>
    private List<MapModelInfo> backUpMapInfoList = new List<MapModelInfo>();
    /// <summary>
    /// 装载预设并初始化游戏;
    /// </summary>
    public void LoadPrefab()
    {
        // Must run before Init: it loads the endless map data that getMapDifficultyLevelInfo
        // searches and creates the layer parents that middleInit fills.
        instance = this;
        luoShiPerfab = GetInstanceObject.GetPrefab("fxsenes_02");
        mapInformation = MapUtils.LoadEndlessMapInfos();
        creatMidCreatParent();
        // Adds aspect ratio times orthographic size, which is half the screen width in world
        // units. For example, 16:9 with size 640 adds about 1138, giving about 1438.
        screenLoadSpace += (float)Screen.width / (float)Screen.height * Camera.main.orthographicSize;
    }
    /// <summary>
    /// 游戏开关.
    /// </summary>
    public void Init()
    {
        // Order matters here: mapInit sets CurrentMapInfo and the player distance, which
        // middleInit then reads to place the layers and pick the starting style.
        currentDifficultyLevel = 0;
        refeshBackMapInfos();
        mapInit();
        middleInit();
        if(startZuDang != null)
        {
			startZuDang.SetActive(true);
		}
	}
    public void Init(int missionID)
    {
        currentDifficultyLevel = 0;
        refeshBackMapInfos();
        currentMission = missionID;
        mapInit();
        middleInit_mission();

        // This runs after middleInit_mission, so layer setup used distance 0. From here both
        // distances start at minus half the configured level width; for example, width 6000 gives
        // -3000.
        currentPlayerDistance = -MapSettingDataController.Instance.mapLevelSettingData.mapModelSize.x / 2;
        currentPlayerMaxDistance = -MapSettingDataController.Instance.mapLevelSettingData.mapModelSize.x / 2;
        hideZuDang();
    }

    public Vector3 getMissionStartPos()
    {
        return GameData.levelMapModelInfo.playerPosition;
    }

    public void gameStart()
    {   
        isStart = true;
    }
    public void hideZuDang()
	{
        if (startZuDang != null)
        {
            startZuDang.SetActive(false);
        }
    }
    /// <summary>
	/// 出现落石
	/// </summary>
	public void playerLuoShi()
    {
        // Places luoShiCount rocks at y -175, starting 1000 behind the current distance and
        // luoShiSpace apart. With the defaults and distance 5000, they land at x 4000 and 5000.
        for (int i = 0; i < luoShiCount; i++)
        {
            GameObject go = ObjectPool.instance.getInstance(luoShiPerfab.name, luoShiPerfab);
            go.transform.position = new Vector3(currentPlayerDistance + i * luoShiSpace - 1000, -175, 0);
            go.transform.SetParent(transform);
            luoShiList.Add(go);
        }
        // Every call adds rocks to luoShiList, and each delayed hideLuoShi returns the oldest
        // luoShiCount of them, the rocks of its own call, to the pool.
        Invoke("hideLuoShi", 10);
    }
	/// <summary>
	/// 隐藏落石
	/// </summary>
	void hideLuoShi()
    {
        for (int i = 0; i < luoShiCount; i++)
        {
            ObjectPool.instance.destroy_usePool(luoShiList[i]);
        }
        luoShiList.RemoveRange(0, luoShiCount);
    }

    public void removeObj(GameObject go)
    {
        // Searches list 0 and then list 1, and releases go only if one of them tracks it; an
        // untracked object is left untouched.
        int i = 0;
        for (i = 0; i < creatMapObjectList_0.Count; i++)
        {
            if(creatMapObjectList_0[i].gameObject == go)
            {
                ObjectPool.instance.destroy_usePool(go);
                creatMapObjectList_0.RemoveAt(i);
                return;
            }
        }
        for (i = 0; i < creatMapObjectList_1.Count; i++)
        {
            if (creatMapObjectList_1[i].gameObject == go)
            {
                ObjectPool.instance.destroy_usePool(go);
                creatMapObjectList_1.RemoveAt(i);
                return;
            }
        }
    }

    void bgLogic()
    {
        // Only layers whose MapType matches the current style are scrolled. Endless-family modes
        // use middleScenceLogic and the rest use the mission variant.
        for (int i = 0; i < midSceneDataList.Count; i++)
        {
            if(midSceneDataList[i].MapType == CurrentMapStyle)
            {
                midDataTmp = midSceneDataList[i];
                if ((GameLogicManager.instance.currentGameModel == GameModel.endlessModel) ||
                    (GameLogicManager.instance.currentGameModel == GameModel.playRecord_endless)||
                    (GameLogicManager.instance.currentGameModel == GameModel.PVPModel))
                {
                    middleScenceLogic(midDataTmp);
                }
                else
                {
                    middleScenceLogic_mission(midDataTmp);
                }
                continue;
            }
        }
    }
    void mapLogic()
    {
        // Loading and unloading run every frame in all modes; only endless, endless replay and PVP
        // also advance to a new map segment.
        mapLoadLogic();
        if ((GameLogicManager.instance.currentGameModel == GameModel.endlessModel) ||
            (GameLogicManager.instance.currentGameModel == GameModel.playRecord_endless) ||
            (GameLogicManager.instance.currentGameModel == GameModel.PVPModel))
        {
            // Crossing MapPos * mapSpace moves on one segment: the first switch happens once the
            // max distance exceeds 0, the next beyond 2732. Difficulty is updated before
            // getNextLoadMap picks a map, and nextParent moves the load parent before the new
            // infos are bound to it.
            if (currentPlayerMaxDistance > MapPos * mapSpace)
            {
                MapPos += 1;
                difficultyLogic();
                nextParent();
                getNextLoadMap();
            }
        }
    }




    private void Update()
    {
        // Does nothing until gameStart sets isStart, and mapInit clears it again. The distance is
        // updated first because every later step reads it.
        if (isStart)
        {
            updateCurrentPlayerDistance();

            bgLogic();
            mapLogic();
            borderLogic();
        }
    }

    void refeshBackMapInfos()
    {
        // A negative level is clamped to 0 before the refill; if the level has no data, the pool
        // stays empty.
        if(currentDifficultyLevel < 0)
        {
            currentDifficultyLevel = 0;
        }
        backUpMapInfoList.Clear();
        if (getMapDifficultyLevelInfo(currentDifficultyLevel, GameModel.endlessModel) != null)
        {
            backUpMapInfoList.AddRange(getMapDifficultyLevelInfo(currentDifficultyLevel, GameModel.endlessModel).mapModelInfos);
        }
    }

    void creatMidCreatParent()
    {
        for (int i = 0; i < midSceneDataList.Count; i++)
        {
            // Creates one empty child per layer, named by CreatParentName and stored in
            // midCreatParent, which creatMidScene uses as the tile parent.
            GameObject parentItem = new GameObject();
            parentItem.transform.SetParent(transform);
            parentItem.transform.localPosition = Vector3.zero;
            parentItem.name = midSceneDataList[i].CreatParentName;
            midSceneDataList[i].midCreatParent = parentItem.transform;
        }
    }

    void middleInit()
    {
        for (int i = 0; i < midSceneDataList.Count; i++)
        {
            // Each layer is emptied, seeded with two random tiles and positioned once. The offset
            // is then zeroed and the parent reset to y 640 at the current distance.
            midDataTmp = midSceneDataList[i];
            clearMiddleScene(midDataTmp);
            creatMidScene(midDataTmp);
            creatMidScene(midDataTmp);
            middleScenceLogic(midDataTmp);
            midDataTmp.midStartOffset = 0;
            midDataTmp.midCreatParent.localPosition = new Vector3(currentPlayerDistance, 640, 0);
        }
        // Picks the starting style from the map that mapInit created, fading its layers in and the
        // others out.
        ChangeBGAnim(CurrentMapInfo.m_mapStyle);
    }
    void clearMiddleScene(midSceneData DataTmp)
    {
        // Returns every tile to the pool and zeroes both offsets, so later scrolling starts from
        // an empty strip.
        for (int i = 0; i < DataTmp.midScenceList.Count; i++)
        {
            DataTmp.midScenceList[i].gameObject.SetActive(false);
            ObjectPool.instance.destroy_usePool(DataTmp.midScenceList[i].gameObject);
        }
        DataTmp.midScenceList.Clear();
        DataTmp.midStartOffset = 0;
        DataTmp.midEndOffset = 0;
    }

    void middleScenceLogic(midSceneData DataTmp)
    {
        // The parent follows the player in x. In y it moves by (1 + speed) times the camera's
        // offset from 640; for example, camera y 740 with speed -0.5 puts it at 690.
        DataTmp.midCreatParent.localPosition = new Vector3(currentPlayerDistance, (Camera.main.transform.position.y - 640) * (1 + DataTmp.midScenceSpeed) + 640, 0);
        // Where the first tile sits relative to the parent: the distance scaled by speed, plus the
        // accumulated offset. With speed -0.5 and distance 1000, that is -500 before offsets.
        float positionX = currentPlayerDistance * DataTmp.midScenceSpeed + DataTmp.midStartOffset;

        // Keeps positionX within (-space, 0]. Below -space, a tile is appended, the first is
        // removed, and the offset grows by space so the next frame lands in range. For example,
        // with space 1000, -1300 becomes -300 after one shift.
        while (positionX < -DataTmp.midScenceSpace)
        {
            positionX += DataTmp.midScenceSpace;
            creatMidScene(DataTmp);
            RemoveMidScene(DataTmp);
            DataTmp.midStartOffset += DataTmp.midScenceSpace;
        }
        // The mirror case: a tile is prepended, the last is dropped, and the offset shrinks by
        // space.
        while (positionX > 0)
        {
            positionX -= DataTmp.midScenceSpace;
            creatMidScene(DataTmp, false);
            RemoveMidScene(DataTmp, false);
            DataTmp.midStartOffset -= DataTmp.midScenceSpace;
        }

        Vector3 posTmp;
        posTmp = new Vector3();

        // Tiles are laid out one space apart from positionX. Every shift adds one tile and removes
        // one, so the seeded tile count holds.
        for (int i = 0; i < DataTmp.midScenceList.Count; i++)
        {
            posTmp.x = i * DataTmp.midScenceSpace + positionX;
            DataTmp.midScenceList[i].transform.localPosition = posTmp;
        }
    }

    string getRandomMidScence(midSceneData DataTmp)
    {
        // The integer Random.Range excludes its upper bound, so each index of a non-empty list can
        // be picked.
        int index = UnityEngine.Random.Range(0, DataTmp.midScencePerfabNameList.Count);
        return DataTmp.midScencePerfabNameList[index];
    }

    void creatMidScene(midSceneData DataTmp, bool isFirst = true)
    {
        GameObject sceneItem = ObjectPool.instance.CreateInstance(null, getRandomMidScence(DataTmp));
        sceneItem.transform.SetParent(DataTmp.midCreatParent);
        // New tiles of the current style fade in over BGChangeTime; those of other styles stay
        // hidden.
        AnimSystem.AlphaTo(sceneItem, 0, DataTmp.MapType == CurrentMapStyle ? 1 : 0, BGChangeTime);
        // true appends at the right end; false prepends, which middleScenceLogic uses when
        // scrolling the other way.
        if (isFirst)
        {
            DataTmp.midScenceList.Add(sceneItem.gameObject);
        }
        else
        {
            DataTmp.midScenceList.Insert(0, sceneItem.gameObject);
        }
    }

    void RemoveMidScene(midSceneData DataTmp, bool isLast = true)
    {
        // true removes the leftmost tile, paired with appending; false removes the rightmost,
        // paired with prepending. An empty list is left alone.
        if (DataTmp.midScenceList.Count > 0)
        {
            if (isLast)
            {
                GameObject first = DataTmp.midScenceList[0];
                first.gameObject.SetActive(false);
                ObjectPool.instance.destroy_usePool(first.gameObject);
                DataTmp.midScenceList.RemoveAt(0);
            }
            else
            {
                GameObject last = DataTmp.midScenceList[DataTmp.midScenceList.Count - 1];
                last.gameObject.SetActive(false);
                ObjectPool.instance.destroy_usePool(last.gameObject);
                DataTmp.midScenceList.RemoveAt(DataTmp.midScenceList.Count - 1);
            }
        }
    }

    public void CreatMapObject(GameObject l_obj)
    {
        MapObject mapObj = l_obj.GetComponent<MapObject>();
        if (mapObj != null)
        {
            // SetParent keeps the world position, so the local x read next is relative to the load
            // parent. Because into_x and exit_x both take that x, mapLoadLogic releases the object
            // once the max distance passes it plus the parent x plus 8000.
            mapObj.transform.SetParent(getLoadParent());
            mapObj.mapInfo.into_x = l_obj.transform.localPosition.x;
            mapObj.mapInfo.exit_x = l_obj.transform.localPosition.x;
            getCreatMapObject(currentLoadSceneID).Add(mapObj);
        }
    }

    List<MapObject> getCreatMapObject(int sceneID)
    {
        if (sceneID == 0)
        {
            return creatMapObjectList_0;
        }
        else
        {
            return creatMapObjectList_1;
        }
    }

    void nextParent()
    {
        // Everything under the unload parent is released before both indices advance. The new load
        // parent is then moved to MapPos * mapSpace. With two parents, the first call clears list
        // 1, turns indices 0 and 1 into 1 and 0, and places parent 1.
        clearAllObject(currentUnLoadSceneID);

        currentLoadSceneID++;
        currentUnLoadSceneID++;

        if (currentLoadSceneID >= mapCreatChildList.Count)
        {
            currentLoadSceneID = 0;
        }
        if (currentUnLoadSceneID >= mapCreatChildList.Count)
        {
            currentUnLoadSceneID = 0;
        }

        mapCreatChildList[currentLoadSceneID].transform.localPosition = new Vector3(MapPos * mapSpace, 0, 0);
    }

    Transform getLoadParent()
    {
        return mapCreatChildList[currentLoadSceneID];
    }
    void clearAllObject(int parentID)
    {
        if(getCreatMapObject(parentID).Count == 0)
        {
            return;
        }
        for (int i = 0; i < getCreatMapObject(parentID).Count; i++)
        {
            ObjectPool.instance.destroy_usePool(getCreatMapObject(parentID)[i].gameObject);
        }
        getCreatMapObject(parentID).Clear();
    }


    void creatMap_All(int difficultyLevel, int mapID,Transform parent)
    {
        Debug.Log("creatMap_All");
        // Spawns a whole map at once. Each object info is copied first, so root and mapStyle are
        // set on the copy rather than on the stored map data.
        MapModelInfo mapInfo = getMapInfo(difficultyLevel, mapID, GameModel.endlessModel);
        CurrentMapInfo = mapInfo;
        // The parent's name is parsed as its list index, so each parent must be named by an
        // integer.
        int loadID = int.Parse(parent.name);
        Debug.Log("difficultyLevel: " + difficultyLevel + " creatMap_All id:" + currentLoadSceneID + "  mapInfo.mapObjectInfos.Count: " + mapInfo.mapObjectInfos.Count + "  style:" + CurrentMapInfo.m_mapStyle);
        for (int i = 0; i < mapInfo.mapObjectInfos.Count; i++)
        {
            MapObjectInfo mapObjectInfo = copyMapObjectInfo(mapInfo.mapObjectInfos[i]);
            mapObjectInfo.root = parent.gameObject;
            mapObjectInfo.mapStyle = mapInfo.m_mapStyle;
            MapUtils.CreateAMapObjectUsePool(parent, mapObjectInfo, (mapObj, res) =>
            {
                mapObj.mapInfo.root = parent.gameObject;
                getCreatMapObject(loadID).Add(mapObj);
            });
        }
    }

    void getNextLoadMap()
    {
        MapRecord mapRecord = null;
        List<MapObjectInfo> mapObjects = null;
        // Endless and PVP pick a fresh map and record it. Mission builds a record from
        // currentMission and records it. Replay modes read the next stored record, and a mission
        // replay also takes that record's map ID as currentMission.
        switch (GameLogicManager.instance.currentGameModel)
        {
            case GameModel.endlessModel:
            case GameModel.PVPModel:
                mapRecord = getEndlessMap();
                PlayerbackService.getInstance().addMapRecord(mapRecord);
                break;
            case GameModel.missionModel:
                mapRecord = getMissionMap();
                Debug.Log("nextMapInfo : " + JsonUtility.ToJson(mapRecord));
                PlayerbackService.getInstance().addMapRecord(mapRecord);
                break;
            case GameModel.multiplayer:
            case GameModel.playRecord_endless:
                mapRecord = getRecordMap();
                break;
            case GameModel.playRecord_mission:
                mapRecord = getRecordMap();
                currentMission = mapRecord.mapID;
                break;
            default:
                break;
        }
        if(mapRecord != null)
        {
            // The chosen map's objects are only queued here: each copy is bound to the current
            // load parent, and mapLoadLogic spawns it later.
            CurrentMapInfo = getMapInfo(mapRecord.DifficultyLevel, mapRecord.mapID, mapRecord.gameModel);
            mapObjects = CurrentMapInfo.mapObjectInfos;
            for (int i = 0; i < mapObjects.Count; i++)
            {
                MapObjectInfo objInfo = copyMapObjectInfo(mapObjects[i]);
                objInfo.root = getLoadParent().gameObject;
                objInfo.mapStyle = CurrentMapInfo.m_mapStyle;
                nextMapInfos.Add(objInfo);
            }
        }
        else
        {
            Debug.Log("没有下一张地图了~");
        }
    }

    public void getMissionMapInfo()
    {
        // Queues every object of GameData.levelMapModelInfo under the current load parent, the
        // same way getNextLoadMap queues a chosen map.
        List<MapObjectInfo> mapObjects = null;
        CurrentMapInfo = GameData.levelMapModelInfo;
        mapObjects = GameData.levelMapModelInfo.mapObjectInfos;
        Debug.Log("CurrentMapInfo　：　" + CurrentMapInfo.m_mapStyle);
        for (int i = 0; i < mapObjects.Count; i++)
        {
            MapObjectInfo objInfo = copyMapObjectInfo(mapObjects[i]);
            objInfo.root = getLoadParent().gameObject;
            objInfo.mapStyle = CurrentMapInfo.m_mapStyle;
            nextMapInfos.Add(objInfo);
        }
    }

    MapRecord getEndlessMap()
    {
        // If the level has no data, has no maps left after a refill, or the picked ID isn't found,
        // the level drops by one and the call repeats; refeshBackMapInfos clamps the level at 0.
        MapDifficultyLevelInfo mapDifficultyLevel = getMapDifficultyLevelInfo(currentDifficultyLevel, GameModel.endlessModel);
        if(mapDifficultyLevel == null)
        {
            currentDifficultyLevel--;
            refeshBackMapInfos();
            return getEndlessMap();
        }
        // An empty pool is refilled first, so a level's maps repeat only after all of them have
        // been used.
        if (backUpMapInfoList.Count == 0)
        {
            refeshBackMapInfos();
            if (backUpMapInfoList.Count == 0)
            {
                currentDifficultyLevel--;
                refeshBackMapInfos();
                return getEndlessMap();
            }
        }
        int r = UnityEngine.Random.Range(0, backUpMapInfoList.Count);
        if(getMapInfo(currentDifficultyLevel, backUpMapInfoList[r].mapID, GameModel.endlessModel) == null)
        {
            currentDifficultyLevel--;
            refeshBackMapInfos();
            return getEndlessMap();
        }
        MapRecord mapRecord = new MapRecord();
        mapRecord.DifficultyLevel = currentDifficultyLevel;
        mapRecord.mapID = backUpMapInfoList[r].mapID;
        mapRecord.gameModel = GameModel.endlessModel;
        // The pick leaves the pool, so the next call at this level draws a different map.
        backUpMapInfoList.RemoveAt(r);
        return mapRecord;
    }

    MapRecord getMissionMap()
    {
        MapRecord mapRecord = new MapRecord();
        mapRecord.DifficultyLevel = 0;
        mapRecord.mapID = currentMission;
        mapRecord.gameModel = GameModel.missionModel;
        return mapRecord;
    }
    MapRecord getRecordMap()
    {
        return PlayerbackService.getInstance().loadOneMapRecord();
    }

    MapObjectInfo copyMapObjectInfo(MapObjectInfo data)
    {
        // Only the listed fields carry over; mapStyle is not among them, so each caller sets it on
        // the copy.
        return new MapObjectInfo
        {
            root = data.root,
            componetInfo = data.componetInfo,
            transformData = data.transformData,
            name = data.name,
            into_x = data.into_x,
            exit_x = data.exit_x,
            sortingOrder = data.sortingOrder,
        };
    }

    MapModelInfo getMapInfo(int difficultyLevel,int mapID,GameModel gameModel)
    {
        // A linear search by mapID within the level; when nothing matches, it logs and returns
        // null.
        MapDifficultyLevelInfo mapDifficultyLevel = getMapDifficultyLevelInfo(difficultyLevel, gameModel);
        MapModelInfo result = null;
        for (int i = 0; i < mapDifficultyLevel.mapModelInfos.Count; i++)
        {
            if(mapDifficultyLevel.mapModelInfos[i].mapID == mapID)
            {
                result = mapDifficultyLevel.mapModelInfos[i];
                break;
            }
        }
        if(result == null)
        {
            Debug.LogError("not find mapModelInfo by mapID: " + mapID + " difficultyLevel: " + difficultyLevel + " gameModel：　" + gameModel);
            return null;
        }
        return result;
    }

    MapDifficultyLevelInfo getMapDifficultyLevelInfo(int difficultyLevel,GameModel gameModel)
    {
        MapInformation mapinfo;
        // Only endless and PVP read the loaded data. Other modes log an error and search a new
        // MapInformation instead, and a level that isn't found is logged and returns null.
        if (gameModel == GameModel.endlessModel || gameModel == GameModel.PVPModel)
        {
            mapinfo = mapInformation;
        }
        else
        {
            mapinfo = new MapInformation();
            Debug.LogError("error!!!");
        }
        MapDifficultyLevelInfo result = null;
        for (int i = 0; i < mapinfo.mapModelInfos.Count; i++)
        {
            if (mapinfo.mapModelInfos[i].difficultyLevel == difficultyLevel)
            {
                result = mapinfo.mapModelInfos[i];
                break;
            }
        }
        if (result == null)
        {
            Debug.LogError("not find mapDifficultyLevelInfo by difficultyLevel: " + difficultyLevel);
            return null;
        }
        return result;
    }

    void difficultyLogic()
    {
        if((GameLogicManager.instance.currentGameModel == GameModel.endlessModel)||
           (GameLogicManager.instance.currentGameModel == GameModel.PVPModel))
        {
            // Segments map to levels: MapPos 0 to 3 gives 0, 4 to 7 gives 1, 8 to 15 gives 2, 16
            // to 25 gives 3, and higher gives 4, so MapPos 10 gives level 2. The pool is refilled
            // only when the level changes.
            int lastLevel = currentDifficultyLevel;
            if(MapPos < 4)
            {
                currentDifficultyLevel = 0;
            }
            else if(MapPos < 8)
            {
                currentDifficultyLevel = 1;
            }
            else if(MapPos < 16)
            {
                currentDifficultyLevel = 2;
            }
            else if (MapPos < 26)
            {
                currentDifficultyLevel = 3;
            }
            else
            {
                currentDifficultyLevel = 4;
            }
            if(lastLevel != currentDifficultyLevel)
            {
                refeshBackMapInfos();
            }
        }
    }

    void mapInit()
    {
        // Resets the distances, stops updating, and drops the queued infos and both object lists.
        // nextParent then rotates the parents with MapPos 0, so the load parent sits at x 0.
        currentPlayerDistance = 0;
        currentPlayerMaxDistance = 0;
        isStart = false;
        nextMapInfos.Clear();
        clearAllObject(0);
        clearAllObject(1);

        currentDifficultyLevel = 0;
        MapPos = 0;
        nextParent();
        // Endless-family modes spawn map 0 of difficulty -1 at once. Other modes queue the level's
        // objects and run mapLoadLogic once, so objects already in range, and any "endPoint",
        // spawn immediately.
        if ((GameLogicManager.instance.currentGameModel == GameModel.endlessModel)||
            GameLogicManager.instance.currentGameModel == GameModel.PVPModel||
            GameLogicManager.instance.currentGameModel == GameModel.playRecord_endless)
        {
            creatMap_All(-1, 0, getLoadParent());
            Debug.Log("创建第一个地图（固定）");
        }
        else
        {
            Debug.Log("获取关卡模式地图 " + currentPlayerMaxDistance);
            getMissionMapInfo();
            mapLoadLogic();
        }
    }


    private void updateCurrentPlayerDistance()
    {
        // The max distance only grows. The current distance follows the player but never drops
        // below max - 8000 + aspect * orthographic size; for example, max 10000 at 16:9 with size
        // 640 gives a floor of about 3138.
        if (Player.transform.position.x > currentPlayerMaxDistance)
        {
            currentPlayerMaxDistance = Player.transform.position.x;
        }
        float posMin = currentPlayerMaxDistance - 8000 + (float)Screen.width / (float)Screen.height * Camera.main.orthographicSize;
        currentPlayerDistance = Player.transform.position.x;
        if (currentPlayerDistance < posMin)
        {
            currentPlayerDistance = posMin;
        }
    }

    void borderInit()
    {
        border.localPosition = Vector3.zero;
    }

    void borderLogic()
    {
        if (border != null)
        {
            // The border sits 8000 minus cameraServer's width behind the max distance; it is
            // skipped when border isn't assigned.
            border.localPosition = new Vector3(currentPlayerMaxDistance - 8000 + cameraServer.instance.getWidth(), 0, 0);
        }
    }

    /// <summary>
    /// A loop index shared by both passes of mapLoadLogic.
    /// </summary>
    int mapLoadLogic_i;
    void mapLoadLogic()
    {
        // Release pass over the unload parent's list: an object returns to the pool once exit_x
        // plus the parent x plus 8000 falls below the max distance. For example, exit_x 500 on a
        // parent at 2732 is released after 11232. The index steps back after RemoveAt so the
        // shifted entry isn't skipped.
        for (mapLoadLogic_i = 0; mapLoadLogic_i < getCreatMapObject(currentUnLoadSceneID).Count; mapLoadLogic_i++)
        {
            if (getCreatMapObject(currentUnLoadSceneID)[mapLoadLogic_i] != null)
            {
                if ((getCreatMapObject(currentUnLoadSceneID)[mapLoadLogic_i].mapInfo.exit_x +
                    getCreatMapObject(currentUnLoadSceneID)[mapLoadLogic_i].gameObject.transform.parent.localPosition.x + 8000) < currentPlayerMaxDistance)
                {
                    ObjectPool.instance.destroy_usePool(getCreatMapObject(currentUnLoadSceneID)[mapLoadLogic_i].gameObject);
                    getCreatMapObject(currentUnLoadSceneID).RemoveAt(mapLoadLogic_i);
                    mapLoadLogic_i -= 1;
                }
            }
        }

        // Spawn pass: a queued info spawns once the parent x plus into_x minus 1200 is below the
        // max distance, or at once when it is named "endPoint". For example, into_x 2000 under a
        // parent at 2732 spawns after 3532. Spawning also switches the background to the info's
        // style, and the callback files the object under its root's name parsed as an int.
        for (mapLoadLogic_i = 0; mapLoadLogic_i < nextMapInfos.Count; mapLoadLogic_i++)
        {
            if ((nextMapInfos[mapLoadLogic_i].root.transform.localPosition.x + nextMapInfos[mapLoadLogic_i].into_x - 1200 < currentPlayerMaxDistance) 
                ||(nextMapInfos[mapLoadLogic_i].name == "endPoint"))
            {
                ChangeBGAnim(nextMapInfos[mapLoadLogic_i].mapStyle);
                MapUtils.CreateAMapObjectUsePool(nextMapInfos[mapLoadLogic_i].root.transform, nextMapInfos[mapLoadLogic_i], (mapObj, res) =>
                {
                    getCreatMapObject(int.Parse(mapObj.mapInfo.root.name)).Add(mapObj);
                });
                nextMapInfos.RemoveAt(mapLoadLogic_i);
                mapLoadLogic_i -= 1;
            }
        }
    }

    private void ChangeBGAnim(mapStyle style)
    {
        // Acts only on a real change: layers of the new style fade in from 0 and layers of the
        // previous style fade out. When the previous style was None, every other layer fades out;
        // otherwise layers of unrelated styles are untouched.
        if (CurrentMapStyle != style)
        {
            lastStyle = CurrentMapStyle;
            CurrentMapStyle = style;
            for (int i = 0; i < midSceneDataList.Count; i++)
            {
                midDataTmp = midSceneDataList[i];
                if (midDataTmp.MapType == CurrentMapStyle)
                {
                    foreach (GameObject bgTmp in midDataTmp.midScenceList)
                    {
                        AnimSystem.AlphaTo(bgTmp, 0, 1, BGChangeTime);
                    }
                }
                else if (lastStyle == midDataTmp.MapType || lastStyle == mapStyle.None)
                {
                    foreach (GameObject bgTmp in midDataTmp.midScenceList)
                    {
                        AnimSystem.AlphaTo(bgTmp, 1, 0, BGChangeTime);
                    }
                }
            }
        }
    }

    private void middleInit_mission()
    {
        // The same setup as middleInit, run by the mission Init. It positions the layers with
        // middleScenceLogic, not the mission variant that Update later uses.
        for (int i = 0; i < midSceneDataList.Count; i++)
        {
            midDataTmp = midSceneDataList[i];
            clearMiddleScene(midDataTmp);
            creatMidScene(midDataTmp);
            creatMidScene(midDataTmp);
            middleScenceLogic(midDataTmp);
            midDataTmp.midStartOffset = 0;
            midDataTmp.midCreatParent.localPosition = new Vector3(currentPlayerDistance, 640, 0);
        }
        ChangeBGAnim(CurrentMapInfo.m_mapStyle);
    }

    void middleScenceLogic_mission(midSceneData DataTmp)
    {
        // The same scrolling as middleScenceLogic, but y is scaled around 1280 instead of 640; for
        // example, camera y 1380 with speed -0.5 gives 1330.
        DataTmp.midCreatParent.localPosition = new Vector3(currentPlayerDistance, (Camera.main.transform.position.y - 1280) * (1 + DataTmp.midScenceSpeed) + 1280, 0);
        // The distance is shifted by half the level width, so at the mission start distance the
        // scroll term is 0. For example, width 6000 and distance -3000 leave positionX equal to
        // midStartOffset.
        float positionX = (currentPlayerDistance + MapSettingDataController.Instance.mapLevelSettingData.mapModelSize.x/2) * DataTmp.midScenceSpeed + DataTmp.midStartOffset;

        while (positionX < -DataTmp.midScenceSpace)
        {
            positionX += DataTmp.midScenceSpace;
            creatMidScene(DataTmp);
            RemoveMidScene(DataTmp);
            DataTmp.midStartOffset += DataTmp.midScenceSpace;
        }
        while (positionX > 0)
        {
            positionX -= DataTmp.midScenceSpace;
            creatMidScene(DataTmp, false);
            RemoveMidScene(DataTmp, false);
            DataTmp.midStartOffset -= DataTmp.midScenceSpace;
        }

        Vector3 posTmp;
        posTmp = new Vector3();

        for (int i = 0; i < DataTmp.midScenceList.Count; i++)
        {
            posTmp.x = i * DataTmp.midScenceSpace + positionX;
            DataTmp.midScenceList[i].transform.localPosition = posTmp;
        }
    }
}
