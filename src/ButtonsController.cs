/*
 * Forwards a pause request to the shared GameController, which shows the pause view.
 */
using UnityEngine;

public class ButtonsController : MonoBehaviour
{
	
	public void Pause()
	{
		GameController.inst.ShowPause ();
	}
	
}
