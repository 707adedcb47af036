/// <summary>
/// One setting: a whole number where the value is one, else the text.
/// </summary>
[System.Serializable]
public class SettingConfigData {
    public string key;
    public string value;

    public object GetValue() {
        int number;
        if (int.TryParse(value, out number)) {
            return number;
        }
        return value;
    }
}
