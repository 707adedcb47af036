/// <summary>
/// Names of the map setting files.
/// </summary>
public static class Config {
    public static string mapSettingJsonFileName;        // endless maps
    public static string mapLevelSettingJsonFileName;   // level maps
}
