using UnityEngine;

/// <summary>
/// The tutorial run. guide is the object the tutorial moves instead of the player's character.
/// </summary>
public class GuideService {
    static GuideService instance = null;

    public static bool isGuide;     // a tutorial run is going on

    public GameObject guide;

    public static GuideService getInstance() {
        if (instance == null) {
            instance = new GuideService();
        }
        return instance;
    }

    public void Init() {
    }

    /// <summary>
    /// True if the tutorial starts now.
    /// </summary>
    public bool JudgeIsStartGuide() {
        return false;
    }

    public void EndGuide() {
    }
}
