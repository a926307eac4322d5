/*
 * Makes the Button on the same object play the shared click sound on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickSound : MonoBehaviour
{
	
	void Awake ()
	{
		GetComponent<Button>().onClick.AddListener(PlaySound);
	}
	
	public void PlaySound ()
	{		
		Sounds.inst.PlayClick ();
	}
	
}
