/// <summary>
/// Effect played when the first window shows after start.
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
    }
}
