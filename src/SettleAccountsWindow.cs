/// <summary>
/// Result of an endless run.
/// </summary>
public class SettleAccountsWindow : UIWindowBase {
}
