/// <summary>
/// The player's characters.
/// </summary>
public class RoleChangeNet : NetWorkSendReceiveBase {
    public void GetUnlockRoleInfo() {
    }
}
