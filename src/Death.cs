/*
 * Holds the fields of the end-of-game window, sets the text each stat shows, and chooses between
 * the time row and the turns row by game mode; Awake stores the instance in inst.
 */
using UnityEngine;
using UnityEngine.UI;

public class Death : MonoBehaviour
{

    public static Death inst;

    public Text goldText, killsText, timeText, turnsText;
    public GameObject crown, timeRow, turnsRow;

    /// <summary>
    /// The death window starts inactive, so this runs when the window opens.
    /// </summary>
    private void Awake()
    {
        inst = this;
    }

    public void SetGold(int gold)
    {
        goldText.text = gold.ToString();
    }

    public void SetKills(int kills)
    {
        killsText.text = kills.ToString();
    }

    public void ShowCrown(bool show)
    {
        crown.SetActive(show);
    }

    /// <summary>
    /// Shown as m:ss, e.g. 65.3 gives "1:05".
    /// </summary>
    public void SetTime(float seconds)
    {
        int total = (int)seconds;
        // The fraction is dropped, not rounded: 125.9 gives 125, shown as "2:05".
        timeText.text = total / 60 + ":" + (total % 60).ToString("00");
    }

    public void SetTurns(int turns)
    {
        turnsText.text = turns.ToString();
    }

    public void ActivateMode(int mode)
    {
        // Only Timer shows the time row; every other mode shows turns.
        bool timer = mode == (int)GameController.GameMode.Timer;
        timeRow.SetActive(timer);
        turnsRow.SetActive(!timer);
    }
}
