/// <summary>
/// The player's trail effects.
/// </summary>
public class TrailChangeNet : NetWorkSendReceiveBase {
    public void GetUnlockRoleInfo() {
    }
}
