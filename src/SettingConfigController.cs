/*
 * Looks up setting entries by key from the Config/SettingConfig JSON, which is loaded into a
 * dictionary on the first lookup and kept from then on.
 */
using System.Collections.Generic;

/// <summary>
/// The game's settings (Resources/Config/SettingConfig), by key.
/// </summary>
public class SettingConfigController {
    Dictionary<string, SettingConfigData> settings;

    public SettingConfigData GetData(string key) {
        if (settings == null) {
            settings = new Dictionary<string, SettingConfigData>();
            foreach (SettingConfigData data in AssetDataUtils.LoadJsonFileToAssetData<SettingConfigData>("Config/SettingConfig")) {
                // When a key repeats, the later entry replaces the earlier one.
                settings[data.key] = data;
            }
        }
        SettingConfigData found;
        // An unknown key does not throw: found keeps its default value and that is returned.
        settings.TryGetValue(key, out found);
        return found;
    }
}
