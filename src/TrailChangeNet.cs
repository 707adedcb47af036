/// <summary>
/// The player's trail effects.
/// </summary>
public class TrailChangeNet : NetWorkSendReceiveBase {
    public const int UnlockTrailCode = 0x21;

    public override int[] MessageCodes {
        get { return new int[] { UnlockTrailCode }; }
    }

    /// <summary>
    /// The unlocked trails, synced with the server into PlayerPartUnlockDataController.
    /// </summary>
    public void GetUnlockRoleInfo() {
        SyncUnlockedParts(UnlockTrailCode, PlayerPartType.TrailEffect);
    }
}
