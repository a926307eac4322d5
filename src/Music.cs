/*
 * Keeps a single music AudioSource alive across scene loads and stores its volume in PlayerPrefs
 * under "Music".
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    public static Music inst;
    /// <summary>
    /// Stays -1 until the surviving instance loads the stored volume.
    /// </summary>
    static public float volume = -1f;

    AudioSource source;

	private void Awake(){
        // A later copy destroys itself, so the first instance keeps playing.
        if (inst) {
            Destroy (gameObject);
        } else {
            inst = this;
            DontDestroyOnLoad (gameObject);
            source = this.GetComponent<AudioSource> ();
            LoadVolume ();
        }
	}

	public void LoadVolume(){
        // Defaults to full volume when nothing has been saved.
        volume = PlayerPrefs.GetFloat("Music", 1f);
        SetVolume (volume);
    }

    // 0f - mute
    // 1f - full
    public void SetVolume(float v){
        source.volume = v;
        volume = v;
        PlayerPrefs.SetFloat("Music", volume);
        PlayerPrefs.Save();
    }

    public void SwitchVolume(){
        // Any non-zero volume mutes; muted returns to full rather than to the previous level.
        if (source.volume > 0f) {
            SetVolume (0f);
        } else {
            SetVolume (1f);
        }
    }

    public float GetVolume(){
        return source.volume;
    }

    public static void DestroyYourself(){
        Destroy (inst.gameObject);
    }
}
