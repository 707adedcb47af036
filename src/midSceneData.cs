using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
/// <summary>
/// mid场景有条件重复循环制造并移动。
/// </summary>
public class midSceneData {
	[HideInInspector] 
	public Transform midCreatParent;//父节点(生成位置的父节点)
	public string CreatParentName =string.Empty;//父节点
	public List<string> midScencePerfabNameList = new List<string>(); //可以生产的中景资源名称列表(存)
	[HideInInspector]
	public List<GameObject> midScenceList= new List<GameObject>();//可以生产的中景资源列表(取)
	/// <summary>
	/// Negative so that the mid layer moves toward lower x.
	/// </summary>
	public float midScenceSpeed = -0.1f;//移动速度
	/// <summary>
	/// Default distance between spawns, in the same units as the speed.
	/// </summary>
	public float midScenceSpace = 5464f;//无条件的生成间隙
	public float midStartOffset;//有条件背景缩放偏移     0.7f<a<1.5f.//生产起点（偏移值
	[HideInInspector] 
	public float midEndOffset;//有条件背景缩放偏移       0.7f<a<1.5f.//终点，世界毁灭点
	public mapStyle MapType; //地图种类

}
