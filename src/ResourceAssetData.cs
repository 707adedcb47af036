using UnityEngine;

/// <summary>
/// An asset loaded by ResourcesManager.
/// </summary>
public class ResourceAssetData {
    public Object MemoryData;
}
