/*
 * Plays a torch sound from one AudioSource that persists across scene loads; any later copy
 * destroys itself in Awake. The volume is stored under "torchSound", and CheckVolume sets it to 0
 * or 1 to follow Sounds.
 */
using UnityEngine;

public class TorchSoundSource : MonoBehaviour {
	public static TorchSoundSource inst;

	AudioSource source;

	static float volume;


	// Use this for initialization
	void Awake () {
		if (inst) {
			Destroy(gameObject);
			return;
		}

		inst = this;

		DontDestroyOnLoad (gameObject);

		source = GetComponent<AudioSource> ();

		volume = PlayerPrefs.GetFloat ("torchSound", 1);

		source.volume = volume;
		
		PlaySound ();
	}

	void PlaySound(){
		source.Play ();
	}

	static public void DestroyYourself(){
		if (inst)
			Destroy (inst.gameObject);
	}
	static public void CheckVolume(){
		// Any nonzero Sounds volume gives full volume.
		if (Sounds.inst.GetVolume () == 0)
			volume = 0;
		else
			volume = 1;
		
		if (inst)
			inst.source.volume = volume;
		
		PlayerPrefs.SetFloat ("torchSound", volume);
	}
}
