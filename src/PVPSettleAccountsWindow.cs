/// <summary>
/// Result of a versus run.
/// </summary>
public class PVPSettleAccountsWindow : UIWindowBase {
}
