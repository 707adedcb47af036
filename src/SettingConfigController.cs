/// <summary>
/// The game's settings (IPEndPortType, SDKLoginType, Versions...), read from the setting table.
/// </summary>
public class SettingConfigController {
    public SettingConfigData GetData(string key) {
        return null;
    }
}
