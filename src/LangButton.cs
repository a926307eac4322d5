using UnityEngine;

public class LangButton : MonoBehaviour
{

    public LanguagesWindow langWin; // Привязать объект LanguagesWindow
    public int langId; // Язык в меню
    Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void Start()
    {
        CheckLangStatus();
    }

    // Проверка текущего языка
    public void CheckLangStatus()
    {
        CheckId(Languages.inst.GetCurLangId());
    }

    // Деактивация кнопки без проверки
    public void Deactivate()
    {
        anim.SetBool("Active", false);
    }

    // Проверка языка по id
    public void Check(int newId)
    {
        CheckId(newId);
    }

    // Проверка отмечать или нет кнопку (анимацию)
    private void CheckId(int newId)
    {
        // Only the button whose langId matches stays highlighted.
        if (newId == langId)
        {
            anim.SetBool("Active", true);
        }
        else anim.SetBool("Active", false);
    }

    // Назначить язык клавишей
    public void SetLang()
    {
        langWin.SetLang(langId);
        // Re-reads the current id from Languages instead of using langId, so the highlight matches
        // the language actually set.
        CheckLangStatus();
    }
}
