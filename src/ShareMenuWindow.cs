/// <summary>
/// Choice of the platform to share a screenshot on.
/// </summary>
public class ShareMenuWindow : UIWindowBase {
    public string imagePath;    // the screenshot to share
}
