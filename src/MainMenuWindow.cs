/// <summary>
/// Main menu of the endless mode.
/// </summary>
public class MainMenuWindow : UIWindowBase {
}
