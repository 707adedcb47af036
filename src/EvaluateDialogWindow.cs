/// <summary>
/// Asks the player to rate the game.
/// </summary>
public class EvaluateDialogWindow : UIWindowBase {
}
