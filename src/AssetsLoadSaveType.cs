/// <summary>
/// Where an asset file is read from or written to.
/// </summary>
public enum AssetsLoadSaveType {
    ResourcesAssets,     // the project's Resources folder
    PersistentAssets,    // Application.persistentDataPath
}
