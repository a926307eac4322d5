/*
 * Forwards spider in and out sound requests to the shared Sounds instance.
 */
using UnityEngine;

public class Spider : MonoBehaviour {
    public void PlaySpiderIn () {
        Sounds.inst.PlaySpiderIn ();
    }

    public void PlaySpiderOut () {
        Sounds.inst.PlaySpiderOut ();
    }
}
