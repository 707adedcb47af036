/*
 * Defines the serializable map data tree and a reflection-based way to store component state in
 * it. MapInformation holds difficulty levels, each difficulty holds map models, and each model
 * holds the objects placed in it. The root GameObject fields are marked NonSerialized, so scene
 * references never reach the saved data. ScriptData.Initialize reads an object's public fields
 * into ScriptValue entries, and ScriptData.SetValue writes them back to an object, finding the
 * class from its stored full name. ScriptValue keeps each value in a slot that matches its type
 * and nests lists and other classes as JSON strings, so JsonUtility can store them as plain text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 地图内各个模块信息(MapModelInfo)
//
// 地图是由不同种类的模块按照一定的顺序拼接起来，这里所说的模块就代表不同种类的模块(MapObjectInfo)

/// <summary>
/// 地图的信息，一张地图是由多个组成的MapModelInfo合成
/// </summary>
[System.Serializable]
public class MapInformation
{
	// ------关联对象----//
	[System.NonSerialized]
	public GameObject root;	// map的实例化对象在map模块中的引用
	public List<MapDifficultyLevelInfo> mapModelInfos = new List<MapDifficultyLevelInfo>(); // 记录地图的所有模块信息

	public MapInformation() { }
}

/// <summary>
/// 地图难度Data数据，一张地图包含了一个难度等级的Dat
/// </summary>
[System.Serializable]
public class MapDifficultyLevelInfo : System.IComparable<MapDifficultyLevelInfo>
{
	// ------关联对象----//
	[System.NonSerialized]
	public GameObject root;
	public int difficultyLevel;	// 地图的等级，例如 mapID_0 就代表初级地图, mapID_1就代表中级地图，依此类推
	public List<MapModelInfo> mapModelInfos = new List<MapModelInfo>(); // 一张地图的等级包含的所有模块数据

	public MapDifficultyLevelInfo() { }

	// ------功能函数区---//
	public int CompareTo(MapDifficultyLevelInfo other)
	{
		// Orders difficulties by level number, so List.Sort puts them from lowest to highest.
		return difficultyLevel.CompareTo(other.difficultyLevel);
	}
}

/// <summary>
/// 地图模块Model数据(模块的定义就是指：地图是由不同的模块拼接成的)
/// </summary>
[System.Serializable]
public class MapModelInfo : System.IComparable<MapModelInfo>
{
	// ------关联对象----//
	[System.NonSerialized]
	public GameObject root;
	public int mapID;					// 地图ID，在一张地图中不能有重复
	[System.NonSerialized]
	public bool isLoadToSceneInEditorMode;	// 该地图是否载入到了场景中
	public mapStyle m_mapStyle;			// 地图种类
	public UnityEngine.Vector2 playerPosition = UnityEngine.Vector2.zero; // 角色在该地图中的坐标
	public float levelTimeLimit;	// 当前关卡拥有的游戏时间
	public int unLockStarNumber;	// 解锁当前关卡需要用到的星星数量
	public List<MapObjectInfo> mapObjectInfos = new List<MapObjectInfo>(); //记录该地图模块包含的所有对象

	public MapModelInfo() { }

	// ------功能函数区---//
	public int CompareTo(MapModelInfo other)
	{
		// Orders models by mapID when a list of them is sorted.
		return mapID.CompareTo(other.mapID);
	}
}

/// <summary>
/// 这个类用来描述在一个地图中的物体（例如：背景上的树木，前景中的草）
/// </summary>
[System.Serializable]
public class MapObjectInfo
{
	// ------关联对象----//
	[System.NonSerialized]
	public GameObject root;
	public ScriptValue[] transformData = new ScriptValue[3]; // 位置数据，比例数据，角度数据
	public string name; // 名称
	public float into_x; // 进入点的坐标
	public float exit_x; // 离开点的坐标
	public int sortingOrder; // 渲染的层级
	/// <summary>
	/// One ScriptData per entry: a class name plus the values captured for it.
	/// </summary>
	public ScriptData[] componetInfo;	// 组件数组
	[System.NonSerialized]
	public mapStyle mapStyle; //主题
}
[System.Serializable]
/// <summary>
/// 地图间隙数据类
/// </summary>
public class MapSettingData {

	public float TopBoundary_Y; // 地图的Y轴边界(或:绊脚石之间的间隙上部的Y坐标)
	public float DownBoundary_Y;// 地图的Y轴边界(或:主要摆放绊脚石下部的Y坐标)
	public Vector2 mapModelSize;// 地图模块的大小Vector2.(x:地图模块长度，y:地图整张图的高度

	public MapSettingData() {}
}
[System.Serializable]
public class ScriptData
{
	/// <summary>
	/// Full type name that FindType uses to recreate the class; assemblies are searched in load
	/// order and the first match wins.
	/// </summary>
	public string ScriptName;
	public List<ScriptValue> scriptValues = new List<ScriptValue>();
	/// <summary>
	/// 用传入的数据初始化
	/// </summary>
	/// <param name="classObj"></param>
	public void Initialize(object classObj)
	{
		//获取类的所有对象
		Type type = classObj.GetType();
		//获取所有实例字段(常量和静态字段不属于对象)
		System.Reflection.FieldInfo[] fieldsInfo = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
		//类名
		this.ScriptName = type.FullName;
		// classObj must not be null, since GetType is called on it. Each public instance field
		// becomes one ScriptValue; a field holding null gives a ScriptValue with no name, which
		// SetValue never matches.
		ScriptValue valueTemp = null;
		foreach (var item in fieldsInfo)
		{
			valueTemp = new ScriptValue(item.Name,VariableType.Field,item.GetValue(classObj));
			scriptValues.Add(valueTemp);	
		}

		// Any exception from reading a property is logged, and that property is left out.
		System.Reflection.PropertyInfo[] propertyInfo = type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.SetProperty);
		foreach (var item in propertyInfo)
		{
			try
			{
				valueTemp = new ScriptValue(item.Name, VariableType.Property, item.GetValue(classObj, null));
				scriptValues.Add(valueTemp);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}
	/// <summary>
	/// The class is resolved from ScriptName, not from classObj, so classObj must be an instance of
	/// that class for FieldInfo.SetValue to succeed. Every field is compared with every stored
	/// value by name, so with n fields and m values this makes n×m comparisons; a stored value
	/// whose name matches no field is ignored.
	/// </summary>
	public void SetValue(object classObj)
	{
		//使用反射机制
		Type type = FindType(ScriptName);//使名称空间类名反射为类
		//获取所有实例字段(常量和静态字段不能写)
		System.Reflection.FieldInfo[] fieldsInfo = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
		for (int i = 0; i < fieldsInfo.Length; i++)
		{
			for (int j = 0; j < scriptValues.Count; j++)
			{
				if (scriptValues[j].variableType == VariableType.Field && fieldsInfo[i].Name == scriptValues[j].variableName)
				{
					object value = scriptValues[j].GetValue();
					// An empty list comes back as null, so a new empty list of the field's type is set.
					if (value == null && (scriptValues[j].isClassList || scriptValues[j].isValueList))
					{
						value = Activator.CreateInstance(fieldsInfo[i].FieldType);
					}
					fieldsInfo[i].SetValue(classObj, value);
				}
			}
		}
		// Each property's matches sit inside their own try, so an exception, for example from a
		// property with no setter, is logged and skips only that property's remaining matches.
		System.Reflection.PropertyInfo[] propertyInfo = type.GetProperties();
		for (int i = 0; i < propertyInfo.Length; i++)
		{
			try
			{
				for (int j = 0; j < scriptValues.Count; j++)
				{
					if (scriptValues[j].variableType == VariableType.Property && propertyInfo[i].Name == scriptValues[j].variableName)
					{
						propertyInfo[i].SetValue(classObj, scriptValues[j].GetValue(), null);
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	/// <summary>
	/// The type of this full name in any loaded assembly (the game's, the engine's...); null if
	/// there is none.
	/// </summary>
	public static Type FindType(string fullName)
	{
		foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type type = assembly.GetType(fullName);
			if (type != null)
			{
				return type;
			}
		}
		return null;
	}
}
/// <summary>
/// 类中的字段或者属性类型
/// </summary>
public enum VariableType
{
	Field,
	Property
}
[System.Serializable]
public class ScriptValue
{
	/// <summary>
	/// Name of the captured field or property; left null when the captured value was null.
	/// </summary>
	public string variableName;
	public VariableType variableType;
	/// <summary>
	/// Full type name for single values (e.g. "System.Int32"), but the short name "List`1" for
	/// lists. That short name matches none of GetValue's type checks, so GetValue falls through to
	/// the list flags.
	/// </summary>
	public string variableValueType;
	/// <summary>
	/// Only the slot matching variableValueType is filled; the other slots keep their defaults.
	/// </summary>
	[SerializeField]
	private string valueString;
	[SerializeField]
	private int valueInt;
	[SerializeField]
	private float valueFloat;
	[SerializeField]
	private double valueDouble;
	[SerializeField]
	private long valueLong;
	[SerializeField]
	private bool valueBool;
	[SerializeField]
	private Vector2 valueVector2;
	[SerializeField]
	private Vector3 valueVector3;
	[SerializeField]
	private string valueEnumItemName = string.Empty;

	/// <summary>
	/// JSON of a nested ScriptData for a class value; the two lists below keep one JSON string per
	/// element.
	/// </summary>
	[SerializeField]
	private string classDataStr;
	[SerializeField]
	private List<string> classListDataStr;
	[SerializeField]
	private List<string> valueListDataStr;
	public bool isClassList;
	public bool isValueList;
	public bool isClass;
	public bool isEnum;

	/// <summary>
	/// A null value returns at once and leaves every member at its default, including the flags, so
	/// GetValue then returns null. The checks run in order, so int, float, bool, string, double,
	/// enums, vectors and long are matched before the list and class branches. Example: a field hp
	/// holding 5 gives variableName "hp", variableValueType "System.Int32" and valueInt 5.
	/// </summary>
	public ScriptValue(string variableName, VariableType variableType, object variableValue)
	{
		if(variableValue == null) return;
		this.variableName = variableName;
		this.variableType = variableType;
		Type type = variableValue.GetType();
		this.variableValueType = type.FullName;
		if (type == typeof(int))
		{
			valueInt = (int)variableValue;
		}
		else if (type == typeof(float))
		{
			valueFloat = (float)variableValue;
		}
		else if (type == typeof(bool))
		{
			valueBool = (bool)variableValue;
		}
		else if (type == typeof(string))
		{
			valueString = variableValue.ToString();
		}
		else if (type == typeof(double))
		{
			valueDouble = (double)variableValue;
		}
		else if(type.BaseType == typeof(Enum))
		{
			// Enums are stored by member name and parsed back by name, so renaming an enum member
			// stops saved values from loading.
			valueEnumItemName = variableValue.ToString();
			isEnum = true;
		}
		else if (type == typeof(Vector3))
		{
			valueVector3 = (Vector3)variableValue;
		}
		else if (type == typeof(Vector2))
		{
			valueVector2 = (Vector2)variableValue;
		}
		else if (type == typeof(long))
		{
			valueLong = (long)variableValue;
		}
		//判断是否是typeof(List),直接列表类型和传进来的类型type比较.这样做可以知道list具体元素类型
		else if (typeof(List<>).Name == type.Name)
		{
			// Comparing Name ("List`1") matches any List<T>. The element type comes from the
			// generic argument, and items are read through Count and get_Item by reflection
			// because T is not known here.
			variableValueType = type.Name;//值类型的变化
			Type elementType = type.GetGenericArguments()[0];//获得对应的值类型
			System.Reflection.PropertyInfo p = type.GetProperty("Count");//字段
			int count = (int)p.GetValue(variableValue, null);
            System.Reflection.MethodInfo methodgetItemInfo = type.GetMethod("get_Item",System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);//方法
			// Class elements are captured as nested ScriptData JSON, and all other elements
			// (strings too) as ScriptValue JSON.
			if (elementType.IsClass && elementType != typeof(string))
			{
				isClassList = true;
				this.classListDataStr = new List<string>();
				ScriptData dataTemp = null;
				for (int i = 0; i < count; i++)
				{

					dataTemp = new ScriptData();
					object obj = methodgetItemInfo.Invoke(variableValue, new object[] { i });
					dataTemp.Initialize(obj);
					classListDataStr.Add(JsonUtility.ToJson(dataTemp));
				}
			}
			else
			{
				isValueList = true;
				this.valueListDataStr = new List<string>();
				ScriptValue dataTemp = null;
				for (int i = 0; i < count; i++)
				{
					object obj = methodgetItemInfo.Invoke(variableValue, new object[] { i });
					// Each element is wrapped with an empty name. Example: a List<float> {1, 2}
					// gives two JSON strings, each with variableValueType "System.Single".
					dataTemp = new ScriptValue(string.Empty, VariableType.Field, obj);
					valueListDataStr.Add(JsonUtility.ToJson(dataTemp));
				}
			}
		}
		// Any other class or struct (a colour, a rotation...) is captured field by field.
		else if ((type.IsClass || type.IsValueType) && typeof(List<>).Name != type.Name)
		{
			isClass = true;
			ScriptData dataTemp = new ScriptData();
			dataTemp.Initialize(variableValue);
			// The nested snapshot goes through the same Initialize, so the inner object's fields
			// are captured recursively.
			classDataStr = JsonUtility.ToJson(dataTemp);
		}
	}

	/// <summary>
	/// Dispatches first on the stored type name and then on the flags. Lists and classes are
	/// rebuilt by resolving type names with ScriptData.FindType, so each such type must be a struct
	/// or have a public parameterless constructor for Activator.CreateInstance.
	/// </summary>
	public object GetValue()
	{
		object retObj = null;
		if (this.variableValueType == typeof(int).FullName)
		{
			retObj = valueInt;
		}
		else if (this.variableValueType == typeof(float).FullName)
		{
			retObj = valueFloat;
		}
		else if (this.variableValueType == typeof(bool).FullName)
		{
			retObj = valueBool;
		}
		else if (this.variableValueType == typeof(string).FullName)
		{
			retObj = valueString;
		}
		else if (this.variableValueType == typeof(double).FullName)
		{
			retObj = valueDouble;
		}
		else if(isEnum)
		{
			//获取类型
			Type type = ScriptData.FindType(this.variableValueType);
			//如果没有枚举
			if(type == null)
			{
				retObj = null;
				Debug.LogError("variableValueType is null : " + this.variableValueType);
			}
			else
			{
				// Enum.Parse throws if the stored member name no longer exists in the enum.
				retObj = System.Enum.Parse(type, valueEnumItemName);
			}
		}
		else if (this.variableValueType == typeof(Vector3).FullName)
		{
			retObj = valueVector3;
		}
		else if (this.variableValueType == typeof(Vector2).FullName)
		{
			retObj = valueVector2;
		}
		else if (this.variableValueType == typeof(long).FullName)
		{
			retObj = valueLong;
		}
		else if (isClassList)
		{
			// An empty list comes back as null, because the element type is read from the first
			// item; ScriptData.SetValue then sets an empty list of the field's type.
			if (this.classListDataStr.Count > 0)
			{
				ScriptData dataTemp = JsonUtility.FromJson<ScriptData>(this.classListDataStr[0]);
				// The list's element type is taken from the first element's class name, and each
				// element is then rebuilt from its own ScriptData; a later element of an unrelated
				// class cannot be added to that list.
				Type t = typeof(List<>).MakeGenericType(ScriptData.FindType(dataTemp.ScriptName));
				retObj = Activator.CreateInstance(t);
				System.Reflection.MethodInfo m = retObj.GetType().GetMethod("Add", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				for (int i = 0; i < this.classListDataStr.Count; i++)
				{
					dataTemp = JsonUtility.FromJson<ScriptData>(this.classListDataStr[i]);
					object classObj = Activator.CreateInstance(ScriptData.FindType(dataTemp.ScriptName));
					dataTemp.SetValue(classObj);
					m.Invoke(retObj, new object[] { classObj });
				}
			}
		}
		else if (isValueList)
		{
			if (this.valueListDataStr.Count > 0)
			{
				ScriptValue dataTemp = JsonUtility.FromJson<ScriptValue>(this.valueListDataStr[0]);
				Type t = typeof(List<>).MakeGenericType(ScriptData.FindType(dataTemp.variableValueType));
				retObj = Activator.CreateInstance(t);
				System.Reflection.MethodInfo m = retObj.GetType().GetMethod("Add", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);//方法
				for (int i = 0; i < this.valueListDataStr.Count; i++)
				{
					dataTemp = JsonUtility.FromJson<ScriptValue>(this.valueListDataStr[i]);
					// Each element is restored through its own GetValue, so enums and vectors
					// inside a list come back the same way as single values.
					m.Invoke(retObj, new object[] { dataTemp.GetValue() });
				}
			}
		}
		else if (isClass)
		{
			ScriptData dataTemp = JsonUtility.FromJson<ScriptData>(this.classDataStr);
			// A stored class value is first created empty and then filled from the nested
			// snapshot.
			retObj = Activator.CreateInstance(ScriptData.FindType(dataTemp.ScriptName));
			dataTemp.SetValue(retObj);
		}
		return retObj;
	}
}
