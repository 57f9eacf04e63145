/*
 * Plays click and back sounds unless muted; the mute state is read from PlayerPrefs at start and
 * re-read on the next frame after any code sets the static refresh flag.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    public AudioSource tSClick;
    public AudioSource tSBack;

    public static bool refresh = false;
    bool mute;

    // Use this for initialization
    void Start() {
        refreshAudioSource();
    }

    // Update is called once per frame
    void Update() {
        if (refresh) {
            refreshAudioSource();
            refresh = false;
        }
    }
    public void refreshAudioSource() {
        // A missing key counts as 1, so sounds stay on until the preference is set to 0.
        mute = PlayerPrefs.GetInt("soundEffect", 1) == 0;
    }
    public void touchSoundClick() {
        if (!mute)
            tSClick.Play();
    }
    public void touchSoundBack() {
        if (!mute)
            tSBack.Play();
    }
}
