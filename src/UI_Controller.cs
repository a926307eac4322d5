using UnityEngine;
using UnityEngine.UI;

public class UI_Controller : MonoBehaviour
{

    public static UI_Controller inst;

    public Text goldText, turnsToBossText, multiplierText, movesText, turnsLeftText;
    public Image timerBar;
    // Indexed by (int)GameController.GameMode: moves, clock, turns left.
    public GameObject[] rightMothers;
    public GameObject pauseWindow, deathWindow;
    public NewHighscore newHighscore;

    private void Awake()
    {
        inst = this;
    }

    public void SetGold(string gold)
    {
        goldText.text = gold;
    }

    public void SetTurnsToBoss(string turnsToBoss)
    {
        turnsToBossText.text = turnsToBoss;
    }

    public void SetMultiplierText(string multiplier)
    {
        multiplierText.text = multiplier;
    }

    /// <summary>
    /// normal is the fraction of time left, 1 full and 0 empty.
    /// </summary>
    public void SetTimer(float normal)
    {
        timerBar.fillAmount = normal;
    }

    public void SetMoves(int moves)
    {
        movesText.text = moves.ToString();
    }

    public void SetTurnsLeft(int turnsLeft)
    {
        turnsLeftText.text = turnsLeft.ToString();
    }

    /// <summary>
    /// Shows only the counter of the given mode.
    /// </summary>
    public void ActivateRightMother(GameController.GameMode mode)
    {
        for (int i = 0; i < rightMothers.Length; i++)
        {
            rightMothers[i].SetActive(i == (int)mode);
        }
    }

    public void ShowPause()
    {
        pauseWindow.SetActive(true);
    }

    public void HidePause()
    {
        pauseWindow.SetActive(false);
    }

    public void Death()
    {
        deathWindow.SetActive(true);
    }

    public void ShowNewHiSc(int newHiSc)
    {
        newHighscore.ShowNewHiSc(newHiSc);
    }
}
