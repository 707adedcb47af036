/// <summary>
/// Shop of diamond packs.
/// </summary>
public class DiamondStoreWindow : UIWindowBase {
    public static void OpenDiamondStore() {
    }
}
