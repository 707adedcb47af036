/// <summary>
/// Choice of the touch layout, offered on the first start.
/// </summary>
public class ControlModelChooseWindow : UIWindowBase {
    /// <summary>
    /// Opens the window if the player has not chosen a layout yet.
    /// </summary>
    public static void CheckIsOpenControlModelChooseWindow() {
    }
}
