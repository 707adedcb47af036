/// <summary>
/// Unlocks parts of the player's look when their conditions are met.
/// </summary>
public class ItemUnLockController {
    public void Initialize() {
    }

    /// <summary>
    /// Checks the conditions after a level is passed.
    /// </summary>
    public void LevelPassCondition() {
    }
}
