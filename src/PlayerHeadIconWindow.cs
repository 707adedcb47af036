/// <summary>
/// Choice of the head icon.
/// </summary>
public class PlayerHeadIconWindow : UIWindowBase {
}
