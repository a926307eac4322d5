using UnityEngine;

public class TopBar : MonoBehaviour
{

    public static TopBar inst;

    // Where the popups fly: the top left, the top-left amount and the top right.
    public Transform FlPoTarget, FlPoTargetLeftAmount, FlPoTargetRight;

    private void Awake()
    {
        inst = this;
    }
}
