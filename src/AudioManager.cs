/*
 * These are lazily created singleton services for music and sound effects. Both kinds of clip are
 * loaded by name from Resources/Sounds each time they play. Music uses one source, so a new track
 * replaces the current one; effects use a second source with PlayOneShot, so effects overlap each
 * other and the music.
 */
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects by name, from Resources/Sounds.
/// </summary>
public class AudioManager : MonoBehaviour {
    static AudioManager instance = null;

    /// <summary>
    /// The object is created on the first access. AddComponent runs Awake at once, so both sources
    /// exist before the getter returns.
    /// </summary>
    public static AudioManager Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("AudioManager");
                instance = obj.AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    AudioSource music;
    AudioSource sfx;

    void Awake() {
        music = gameObject.AddComponent<AudioSource>();
        sfx = gameObject.AddComponent<AudioSource>();
    }

    public void PlayMusic(string musicName, bool isLoop, bool isFade = false) {
        Debug.Log("[Audio] music " + musicName);
        // Resources.Load returns null for a missing name, which leaves the music source with no
        // clip.
        music.clip = Resources.Load<AudioClip>("Sounds/" + musicName);
        music.loop = isLoop;
        music.Play();
    }

    public void PlaySFX(string sfxName) {
        // This overload uses a volume of 1.
        PlaySFX(sfxName, 0, 1, false);
    }

    public void PlaySFX(string sfxName, float delay, float volume, bool isLoop) {
        Debug.Log("[Audio] sfx " + sfxName);
        sfx.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + sfxName), volume);
    }
}
