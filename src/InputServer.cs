/// <summary>
/// Turns the presses of the run HUD buttons into the hero's actions.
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

    public void leftButtonDown() {
    }

    public void leftButtonUp() {
    }

    public void leftButtonDown2() {
    }

    public void leftButtonUp2() {
    }

    public void rightButtonEventDown() {
    }

    public void rightButtonEventDown_left() {
    }

    public void rightButtonEventUp() {
    }
}
