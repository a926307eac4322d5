/*
 * Makes the attached Button play the shared next-screen sound on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextScreenSound : MonoBehaviour
{
    // Use this for initialization
    void Awake ()
    {
        GetComponent<Button>().onClick.AddListener(PlaySound);
    }

    public void PlaySound()
    {
        Sounds.inst.PlayNextScreen();
    }
}
