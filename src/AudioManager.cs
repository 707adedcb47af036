using UnityEngine;

/// <summary>
/// Plays the music and the sound effects, found by name.
/// </summary>
public class AudioManager : MonoBehaviour {
    static AudioManager instance = null;

    public static AudioManager Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("AudioManager");
                instance = obj.AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Replaces the music that plays.
    /// </summary>
    public void PlayMusic(string musicName, bool isLoop, bool isFade = false) {
    }

    public void PlaySFX(string sfxName) {
    }

    public void PlaySFX(string sfxName, float delay, float volume, bool isLoop) {
    }
}
