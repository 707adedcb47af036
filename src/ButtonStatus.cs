/// <summary>
/// State shown by a touch button of the run HUD (TouchControllUIWindow.SetButtonStatus).
/// </summary>
public enum ButtonStatus {
    NoAction,
    Press,
    CanClick,
    Flicker,
}
