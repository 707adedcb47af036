/// <summary>
/// Turns the presses of the run HUD buttons into the hero's actions. The big buttons shoot the
/// rope (rightButtonEventDown forward, rightButtonEventDown_left back) and push the swing that
/// way while held; releasing one lets go. The small buttons reel the rope in (leftButtonDown) and
/// out (leftButtonDown2) while held. In layout 0 the small buttons are hidden and holding a big
/// button also reels in (TouchControllUIWindow sends leftButtonDown/Up with it).
/// </summary>
public class InputServer {
    static InputServer s_instance = null;

    public static InputServer instance {
        get {
            if (s_instance == null) {
                s_instance = new InputServer();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The hero to move, or null when the player may not control it (no run, a replay, a pause,
    /// the hero dead or the level passed).
    /// </summary>
    Player GetControlPlayer() {
        GameLogicManager logic = GameLogicManager.instance;
        if (logic == null || !logic.isStart || logic.isFinishMission || UnityEngine.Time.timeScale == 0) {
            return null;
        }
        if (logic.currentGameModel == GameModel.playRecord_endless || logic.currentGameModel == GameModel.playRecord_mission) {
            return null;
        }
        Player player = logic.Player;
        return player != null && player.isLive ? player : null;
    }

    public void leftButtonDown() {
        Player player = GetControlPlayer();
        if (player != null) player.shrink();
    }

    public void leftButtonUp() {
        Player player = GetControlPlayer();
        if (player != null) player.unExtend();
    }

    public void leftButtonDown2() {
        Player player = GetControlPlayer();
        if (player != null) player.Extend();
    }

    public void leftButtonUp2() {
        Player player = GetControlPlayer();
        if (player != null) player.unExtend();
    }

    public void rightButtonEventDown() {
        Player player = GetControlPlayer();
        if (player == null) return;
        player.Shoot();
        player.swing(lineForceDir.right);
    }

    public void rightButtonEventDown_left() {
        Player player = GetControlPlayer();
        if (player == null) return;
        player.Shoot_left();
        player.swing(lineForceDir.left);
    }

    public void rightButtonEventUp() {
        Player player = GetControlPlayer();
        if (player == null) return;
        player.swing(lineForceDir.stop);
        player.Break();
    }
}
