public static class Config {
    public static string mapSettingJsonFileName = "MapSettingData";        // endless maps
    public static string mapLevelSettingJsonFileName = "MapLevelSettingData";   // level maps
}
