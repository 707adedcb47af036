using System.Collections.Generic;

/// <summary>
/// The config tables, one list of rows per row class (GameValueConfig, StaminaStoreConfig...).
/// </summary>
public static class ConfigDataManager {
    public static List<T> GetConfig<T>() {
        return new List<T>();
    }
}
