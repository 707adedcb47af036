using UnityEngine;

/// <summary>
/// The tutorial run. guide is the object the tutorial moves instead of the player's character.
/// The game's data holds no tutorial, so no run is a tutorial: isGuide stays false.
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

    /// <summary>
    /// Called when a level starts: a tutorial would start here; there is none.
    /// </summary>
    public void Init() {
        isGuide = false;
    }

    /// <summary>
    /// True if the tutorial starts now (never: there is no tutorial).
    /// </summary>
    public bool JudgeIsStartGuide() {
        return isGuide;
    }

    public void EndGuide() {
        isGuide = false;
        guide = null;
    }
}
