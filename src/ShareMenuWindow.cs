/// <summary>
/// Choice of the platform to share a screenshot on (ShareSDKController.ShareGame opens it).
/// </summary>
public class ShareMenuWindow : UIWindowBase {
    public string imagePath;    // the screenshot to share

    /// <summary>
    /// platform: a PlatformType name (QQ, WeChat), the argument of the prefab's button.
    /// </summary>
    public void Button_share(string platform) {
        AudioManager.Instance.PlaySFX("button");
        ShareSDKController.Instance.TryShareMessage(imagePath, platform, GameLogicManager.instance.currentGameModel);
        UIManager.Instance.HideWindow(this);
    }
}
