/// <summary>
/// Which parts of the player's look are unlocked.
/// </summary>
public class PlayerPartUnlockDataController {
    public void Initialize() {
    }

    public bool IsUnlock(PlayerPartType type, int id) {
        return false;
    }

    public void Unlock(PlayerPartType type, int id) {
    }
}
