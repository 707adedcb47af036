/// <summary>
/// One setting of SettingConfigController.
/// </summary>
public class SettingConfigData {
    public string key;

    public object GetValue() {
        return null;
    }
}
