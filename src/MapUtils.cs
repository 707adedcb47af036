/*
 * Converts map pieces between scene GameObjects and serializable MapObjectInfo records and back.
 * MapObjectChangeToMapObjectInfo captures a piece's horizontal extent, sorting order, transform
 * and the field data of its scripts. ChangeMonoBehaviourScripts rebuilds a GameObject from such a
 * record by reparenting it, restoring the transform and re-adding the recorded scripts.
 * CreateAMapObjectUsePool and CreateAMapObject get the GameObject from the pool or by loading the
 * prefab named in the record, then pass it to ChangeMonoBehaviourScripts. The remaining methods
 * load the map JSON, resync editor data with scene objects and load background prefabs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using CalabashUtils;

#region 地图相关
public class MapUtils{
    public MapUtils()
    {

    }

    public static MapInformation LoadEndlessMapInfos()
    {
        // Only the first MapInformation in the JSON list is used; a null or empty result returns
        // null.
        string path = PathConfigManager.GetMapJsonFileResourcePath();
        List<MapInformation> tempData = null;
        tempData = AssetDataUtils.LoadJsonFileToAssetData<MapInformation>(path);
        if(tempData!=null && tempData.Count>0)
        {
            return tempData[0];
        }
        return null;
    }

    public static MapObjectInfo MapObjectChangeToMapObjectInfo(GameObject mapObject)
    {
        MapObjectInfo mapObjectInfo = new MapObjectInfo();
        mapObjectInfo.name = mapObject.name;
        mapObjectInfo.root = mapObject;
        SpriteRenderer spriteRenderer = mapObject.GetComponent<SpriteRenderer>();
        if(spriteRenderer==null)
        {
            spriteRenderer = mapObject.GetComponentInChildren<SpriteRenderer>();
        }
        if(spriteRenderer)
        {
            // The extent spans half the renderer's world-bounds width on either side of the local
            // x: x 5 with width 2 gives 4 to 6.
            mapObjectInfo.into_x = mapObject.transform.localPosition.x - (spriteRenderer.bounds.size.x / 2);
            mapObjectInfo.exit_x = mapObject.transform.localPosition.x + (spriteRenderer.bounds.size.x / 2);
            mapObjectInfo.sortingOrder = spriteRenderer.sortingOrder;
        }
        else
        {
            // Without any SpriteRenderer the extent collapses to a point and sortingOrder keeps
            // its default.
            mapObjectInfo.into_x = mapObject.transform.localPosition.x;
            mapObjectInfo.exit_x = mapObject.transform.localPosition.x;
        }

        // Slots 0, 1 and 2 are read back by index in ChangeMonoBehaviourScripts and cast to
        // Vector3, so this order and the Euler form of the rotation must match there.
        mapObjectInfo.transformData[0] = new ScriptValue("localPosition", VariableType.Field,mapObject.transform.localPosition);
        mapObjectInfo.transformData[1] = new ScriptValue("localRotation", VariableType.Field, mapObject.transform.localRotation.eulerAngles);
        mapObjectInfo.transformData[2] = new ScriptValue("localScale", VariableType.Field, mapObject.transform.localScale);

        MonoBehaviour[] scripts = mapObject.GetComponents<MonoBehaviour>();
        List<ScriptData> scriptDataList = new List<ScriptData>();
        for (int i = 0; i < scripts.Length; i++)
        {
            MonoBehaviour script = scripts[i];
            // A component whose script is missing comes back as null here, so it is logged and
            // skipped, as ChangeMonoBehaviourScripts does.
            if (script == null)
            {
                Debug.Log("Miss Script : " + mapObject.name);
                continue;
            }
            Type scriptType = script.GetType();
            // MapObject is left out because ChangeMonoBehaviourScripts reuses or adds it itself
            // and fills it from the record.
            if (scriptType.FullName == typeof(MapObject).FullName)
            {
                continue;
            }
            ScriptData scriptData = new ScriptData();
            scriptData.Initialize(script);
            scriptDataList.Add(scriptData);
            // Reassigned after each kept script, so it ends up holding all of them; if none is
            // kept the field is left as it was.
            mapObjectInfo.componetInfo = scriptDataList.ToArray();
        }
        return mapObjectInfo;
    }

    public static MapObject ChangeMonoBehaviourScripts(Transform parent,GameObject obj,MapObjectInfo mapObjectInfo,bool isRemoveScript = false)
    {
        // Stripping leaves only MapObject, so the recorded scripts added below do not stack on the
        // prefab's own copies. Destroy is deferred and allowed only in play mode; in the editor
        // DestroyImmediate is used instead.
        if (isRemoveScript)
        {
            MonoBehaviour[] scripts = obj.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour script in scripts)
            {
                if (script == null)
                {
                    Debug.Log("Miss Script : " + obj.name);
                    continue;
                }
                if (script.GetType().FullName != typeof(MapObject).FullName)
                {
                    if (Application.isPlaying)
                    {
                        UnityEngine.Object.Destroy(script);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(script);
                    }
                }
            }
        }
        // Local values are written after SetParent so they apply relative to the new parent.
        obj.transform.SetParent(parent);
        obj.transform.localPosition = (Vector3)mapObjectInfo.transformData[0].GetValue();
        obj.transform.localRotation = Quaternion.Euler((Vector3)mapObjectInfo.transformData[1].GetValue());
        obj.transform.localScale = (Vector3)mapObjectInfo.transformData[2].GetValue();
        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        if(spriteRenderer)
        {
            spriteRenderer.sortingOrder = mapObjectInfo.sortingOrder;
        }
        MapObject mapObject = obj.GetComponent<MapObject>();
        if(mapObject==null)
        {
            mapObject = obj.AddComponent<MapObject>();
        }
        mapObject.mapInfo = mapObjectInfo;
        // root is refreshed only outside play mode, where UpdateMapDataInEditor relies on it to
        // find each piece's MapObject.
        if (Application.isPlaying == false)
        {
            mapObject.mapInfo.root = obj;
        }
        ScriptData[] scriptDatas = mapObjectInfo.componetInfo;
        if (scriptDatas != null)
        {
            for (int i = 0; i < scriptDatas.Length; i++)
            {
                ScriptData scriptData = scriptDatas[i];
                // ScriptName is a full name, found in any loaded assembly as SetValue finds it.
                Type scriptType = ScriptData.FindType(scriptData.ScriptName);
                // Components are added in the recorded order, and each one's saved values are
                // applied right after it is added.
                MonoBehaviour script = obj.AddComponent(scriptType) as MonoBehaviour;
                scriptData.SetValue(script);
            }
        }
        return mapObject;
    }

    public static void CreateAMapObjectUsePool(Transform parent, MapObjectInfo mapObjectInfo, CallBack<MapObject, GameObject> mapObjectFun = null)
    {
        // A pooled instance skips loading, so the callback's second argument is null here, whereas
        // CreateAMapObject passes the loaded prefab.
        GameObject tempObj = ObjectPool.instance.getInstance(mapObjectInfo.name, null);
        if (tempObj != null)
        {
            MapObject mapObj = ChangeMonoBehaviourScripts(parent, tempObj.gameObject, mapObjectInfo, true);
            if (mapObjectFun != null)
            {
                mapObjectFun(mapObj, null);
            }
        }
        else
        {
            CreateAMapObject(parent, mapObjectInfo, mapObjectFun);
        }
    }

    public static void CreateAMapObject(Transform parent, MapObjectInfo mapObjectInfo, CallBack<MapObject,GameObject> mapObjectFun=null)
    {
        string mapPrefabsPathKey = "mapPrefabsPath";
        string mapPrefabsPathValue = PathManager.GetOriginalPathData(mapPrefabsPathKey);
        string resourcePath = mapPrefabsPathValue + "/" + mapObjectInfo.name;

        if (Application.isPlaying)
        {
            // In play mode the load is asynchronous and this method returns before the object
            // exists; only the callback reports the result.
            ResourcesManager.Instance.LoadResourcesDataAsync(resourcePath, (data)=>
            {
                if (data != null && data.MemoryData)
                {
                    GameObject tempObj = GameObject.Instantiate(data.MemoryData) as GameObject;

                    // Renaming drops the "(Clone)" suffix that Instantiate adds, keeping the
                    // instance name equal to mapObjectInfo.name.
                    tempObj.name = mapObjectInfo.name;
                    MapObject mapObj = ChangeMonoBehaviourScripts(parent, tempObj, mapObjectInfo, true);
                    if (mapObjectFun != null)
                    {
                        mapObjectFun(mapObj, data.MemoryData as GameObject);
                    }
                }
                else
                {
                    Debug.LogError("Dont Load :" + mapObjectInfo.name);
                }
            });
        }
        else
        {
            // In the editor the prefab is loaded synchronously, so the callback runs before this
            // method returns.
            ResourceAssetData data = new ResourceAssetData();
            data = ResourcesManager.Instance.LoadResourcesData(resourcePath);
            if (data != null && data.MemoryData)
            {
                GameObject tempObj = GameObject.Instantiate(data.MemoryData) as GameObject;
                tempObj.name = mapObjectInfo.name;
                MapObject mapObj = ChangeMonoBehaviourScripts(parent, tempObj, mapObjectInfo, true);
                if (mapObjectFun != null)
                {
                    mapObjectFun(mapObj, data.MemoryData as GameObject);
                }
            }
            else
            {
                Debug.LogError("Dont Load :" + mapObjectInfo.name);
            }
        }
    }

    public static void UpdateMapDataInEditor(Transform mapRoot)
    {
        MapTopInfoObject mapTopInfo = mapRoot.GetComponent<MapTopInfoObject>();
        MapInformation mapInfo = mapTopInfo.mapInformation;
        // Walks models, their child models and their objects, skipping any whose root is gone.
        for (int i = 0; i < mapInfo.mapModelInfos.Count; i++)
        {
            if(mapInfo.mapModelInfos[i].root==null)
            {
                continue;
            }
            for (int j = 0; j < mapInfo.mapModelInfos[i].mapModelInfos.Count; j++)
            {
                if(mapInfo.mapModelInfos[i].mapModelInfos[j].root==null)
                {
                    continue;
                }
                List<MapObjectInfo> mapObjectInfos = new List<MapObjectInfo>();
                for (int k = 0; k < mapInfo.mapModelInfos[i].mapModelInfos[j].mapObjectInfos.Count; k++)
                {
                    MapObjectInfo mapObjectInfo = mapInfo.mapModelInfos[i].mapModelInfos[j].mapObjectInfos[k];
                    if(mapObjectInfo.root==null)
                    {
                        continue;
                    }
                    // Each list is rebuilt from the MapObject on the scene object, so edits made
                    // there are kept and entries whose object was deleted drop out.
                    MapObject mapObject = mapObjectInfo.root.GetComponent<MapObject>();
                    mapObjectInfos.Add(mapObject.mapInfo);
                }
                mapInfo.mapModelInfos[i].mapModelInfos[j].mapObjectInfos = mapObjectInfos;
            }
        }
        mapTopInfo.mapInformation = mapInfo;
    }

    public static void LoadMapBackground(List<string> nameList,List<GameObject> tempObjs)
    {
        string mapPrefabsPath = PathConfigManager.GetMapBackGroundPrefabsResourcePath();
        for (int i = 0; i < nameList.Count; i++)
        {
            // One async load is started per name. Prefab assets, not instances, are appended as
            // each load finishes, so list order follows completion and failed loads are simply
            // missing.
            ResourcesManager.Instance.LoadResourcesDataAsync(mapPrefabsPath + "/" + nameList[i],(data)=>
            {
                if(data != null && data.MemoryData != null)
                {
                    tempObjs.Add(data.MemoryData as GameObject);
                }
            });
        }
    }
}
#endregion
