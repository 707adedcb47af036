/// <summary>
/// The way into the game: the screen comes out of black.
/// </summary>
public class GoIntoUIEffectShow {
    static GoIntoUIEffectShow instance = null;

    public static GoIntoUIEffectShow Instance {
        get {
            if (instance == null) {
                instance = new GoIntoUIEffectShow();
            }
            return instance;
        }
    }

    public void Initialize() {
        CameraFade.Instance.alpha = 1;
        CameraFade.Instance.FadeOut(0.5f, null);
    }
}
