/// <summary>
/// Waits for a versus opponent.
/// </summary>
public class PVPMatchWindow : UIWindowBase {
}
