/// <summary>
/// The diamond store.
/// </summary>
public class DiamondStoreWindow : UIWindowBase {
    public static void OpenDiamondStore() {
        UIManager.Instance.OpenWindow<DiamondStoreWindow>();
    }
}
