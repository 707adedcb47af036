/// <summary>
/// Shows a part of the player's look that has just been unlocked.
/// </summary>
public class UnlockItemTipWindow : UIWindowBase {
    public void Initialize(UnlockCondition condition) {
    }
}
