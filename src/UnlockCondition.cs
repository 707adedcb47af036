/// <summary>
/// An unlocked part of the player's look, shown by UnlockItemTipWindow.
/// </summary>
public class UnlockCondition {
    public int id;
    public PlayerPartType playerPartType;
}
