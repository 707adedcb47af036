using System;
using System.Collections.Generic;

/// <summary>
/// Config tables, one file a row class under Resources/Config, loaded once.
/// </summary>
public static class ConfigDataManager {
    static readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();

    public static List<T> GetConfig<T>() {
        object table;
        if (!tables.TryGetValue(typeof(T), out table)) {
            table = AssetDataUtils.LoadJsonFileToAssetData<T>("Config/" + typeof(T).Name);
            tables[typeof(T)] = table;
        }
        return (List<T>)table;
    }
}
