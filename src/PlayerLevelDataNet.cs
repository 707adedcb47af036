/// <summary>
/// The player's level progress and the record holders of the levels.
/// </summary>
public class PlayerLevelDataNet : NetWorkSendReceiveBase {
    public void GetPlayerLevelData() {
    }

    public void GetPlayerHallowmasLevelData() {
    }

    public void GetPlayerLevelTopOwnerData(int levelID) {
    }

    public void PlayerUnlockLevel(int levelID, int costDiamondNum) {
    }
}
