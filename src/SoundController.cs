/*
 * Keeps one persistent holder of separate sound and music audio sources whose mute flags toggle
 * independently. A later duplicate removes only its own component.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

   
    public static SoundController inst;

    public AudioSource audioS;
    public AudioSource audioM;

    void Awake () {
        if (inst != null) {
            Destroy (this);
            return;
        }
        inst = this;
        DontDestroyOnLoad (this);
    }

    void Setup () {
        audioS.volume = 1;
        audioM.volume = 1;
    }

    public void SwitchSoundsVol () {
        audioS.mute = !audioS.mute;
    }

    public void SwitchMusicVol () {
        audioM.mute = !audioM.mute;
    }
}
