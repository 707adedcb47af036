/// <summary>
/// The role window; the main menu, which hides while it is open, comes back when it closes.
/// </summary>
public class RoleChangeWindow : UIWindowBase {
    public override void Button_Exit() {
        UIManager.Instance.HideWindow(this, () => {
            UIManager.Instance.OpenWindow<ShowPlayModelWindow>();
        });
    }
}
