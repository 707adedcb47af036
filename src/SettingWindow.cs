/// <summary>
/// Settings of sound, language and controls.
/// </summary>
public class SettingWindow : UIWindowBase {
}
