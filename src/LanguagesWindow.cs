using UnityEngine;

public class LanguagesWindow : MonoBehaviour
{

    public LangButton[] langButtons;

    public void SetLang(int id)
    {
        Languages.inst.SetCurLangId(id);
        foreach (LangButton button in langButtons)
        {
            button.Check(id);
        }
    }
}
