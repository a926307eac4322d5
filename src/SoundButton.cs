/*
 * Drives the Animator's Active flag from CanActivate, by default true while the sound volume is
 * above zero; call UpdateState after the volume changes.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    protected Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void Start()
    {
        UpdateState();
    }

    // Обновление состояния кнопки
    public void UpdateState()
    {
        anim.SetBool("Active", CanActivate());
    }

    // Условие состояния кнопки (может быть переопределено)
    protected virtual bool CanActivate()
    {
        return Sounds.inst.GetVolume() > 0f;
    }

}
