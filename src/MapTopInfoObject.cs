using UnityEngine;
using CalabashUtils;
/// <summary>
/// Root-level holder of a whole map's information, read by UpdateMapDataInEditor.
/// </summary>
public class MapTopInfoObject : MonoBehaviour {
    public MapInformation mapInformation;//首先他是一个脚本物体，存储一张地图信息
    public MapTopInfoObject()
    {

    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
