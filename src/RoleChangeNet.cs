/// <summary>
/// The player's characters.
/// </summary>
public class RoleChangeNet : NetWorkSendReceiveBase {
    public const int UnlockRoleCode = 0x20;

    public override int[] MessageCodes {
        get { return new int[] { UnlockRoleCode }; }
    }

    /// <summary>
    /// The unlocked characters, synced with the server into PlayerPartUnlockDataController.
    /// </summary>
    public void GetUnlockRoleInfo() {
        SyncUnlockedParts(UnlockRoleCode, PlayerPartType.RoleSkin);
    }
}
