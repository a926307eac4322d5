/*
 * Shows a new high score number in the bound Text and toggles this object's visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewHighscore : MonoBehaviour
{

    public Text amount; // Привязать компонент

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowNewHiSc(int newHiSc)
    {
        amount.text = newHiSc.ToString();
        gameObject.SetActive(true);
    }
}
