/// <summary>
/// Login SDK chosen by the setting "SDKLoginType".
/// </summary>
public enum SDKLoginType {
    GooglePlay,
    HuaWei_InTouch,
}
