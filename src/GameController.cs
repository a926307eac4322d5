/*
 * Runs one persistent game session: it tracks gold, kills, turns, time and the countdown to the
 * boss, pushes each change to UI_Controller, and ends the run through Map.inst.KillHero or
 * EndGame. Awake keeps a single instance alive across scene loads. ResetGame reloads the Gameplay
 * scene and clears the counters, then a one-frame-delayed coroutine refreshes the UI and starts
 * the mode-specific countdown. EndGame stops the timer, saves the highscore and waits for the
 * Death screen to appear before handing it the final values. Static flags such as gameState, pause
 * and heroIsDead are shared with other classes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

	/// <summary>
	/// Single live instance, set in Awake.
	/// </summary>
	public static GameController inst;

	// TURNS MODE
	public int startTurns;
	public static bool pause = false;
	public static bool heroIsDead = false;
	/// <summary>
	/// Static and shared with other classes; the Timer loop only advances while this is Play.
	/// </summary>
	public static GameState gameState = GameState.Play;


	/// <summary>
	/// Static, so these values survive a scene reload; mapSize also selects which highscore key is
	/// read and written.
	/// </summary>
	public static int mapSize, turnsCount, turnsLeft;
	int gold, kills;

	public enum GameMode { Normal, Timer, Turns }
	public GameMode gameMode;
	public static bool timerMode = true;



	const int DEF_TURNS_TO_BOSS = 10;
	int turnsToBoss = DEF_TURNS_TO_BOSS;
	public int TurnsToBoss
	{
		set
		{
			// Values below zero are clamped to 0, and every set refreshes the UI text.
			turnsToBoss = value;
			if (turnsToBoss < 0) turnsToBoss = 0;
			UpdateTurnsToBossText();
		}

		get { return turnsToBoss; }
	}

	bool bossInScene;
	public bool BossInScene
	{
		set { bossInScene = value; }
		get { return bossInScene; }
	}


	int multiplier =  1;

	//TIMER MODE
	public float startTime = 60;

	int allEnemiesTotalHP;
	public int AllEnemiesTotalHP
	{
		get { return allEnemiesTotalHP; }
	}


	int enemiesNr = 0;
	public int EnemiesNr
	{
		get { return enemiesNr; }
	}




	float timer;
	float timeOfGame;
	bool pausedTimer;

	void Awake()
	{
		//MAKE SURE THERE IS ONE INSTANCE ALONG THE GAME WITH SAME INSTANCE, SCORE, ETC...
		if (inst != null)
		{
			// A second controller, for example one in a reloaded scene, destroys itself so the
			// first instance and its score survive.
			Destroy(gameObject);
			return;
		}
		inst = this;

		DontDestroyOnLoad(this);


		if (SceneManager.GetActiveScene().name == "Gameplay")
		{
			ResetGame();
		}


	}





	void Start ()
	{



        if(SceneManager.GetActiveScene().name == "Gameplay")
        {
			// Waits one frame and then switches the main camera to perspective.
			StartCoroutine(WaitWithPerspectiv());
        }
        

    }



	IEnumerator WaitWithPerspectiv()
    {
        yield return null;
		Camera.main.orthographic = false;
    }

	
	public void ShowDeathWindow()
	{
		heroIsDead = true;


        StartCoroutine(WaitWithEndFor(.5f));
    }


	IEnumerator WaitWithEndFor(float time)
    {
		yield return new WaitForSeconds(time);
		EndGame();
    }


	IEnumerator WaitForDeathAndSendValues()
    {
		// Death.inst is polled every frame because the Death screen only becomes available some
		// time after UI_Controller.Death is called.
		while(Death.inst == null)
        {
			yield return null;
        }

		Death death = Death.inst;
		death.SetGold(gold);
		death.SetKills(kills);

		death.ShowCrown(hiScBeaten);

		if (gameMode == GameMode.Timer) death.SetTime(timeOfGame);
		else death.SetTurns(turnsCount);

		death.ActivateMode((int)gameMode);

	}


	public void AddGold(int value)
	{
		// Gold is scaled by the current multiplier: with multiplier 3, AddGold(5) adds 15.
		gold += value * multiplier;

		//TEST HISC
		if(hiScBeaten == false && gold > curHiSc && curHiSc != 0 && gameState == GameState.Play)	//NEW HIGHSCORE YAY
        {
			hiScBeaten = true;
			UI_Controller.inst.ShowNewHiSc(gold);
			Sounds.inst.PlayNewHiSc();
		}



		UpdateGold();
	}
	void UpdateGold()
	{
		UI_Controller.inst.SetGold("" + gold);
	}

	void UpdateTurnsToBossText()
	{
		// The warning sound plays only on the exact value 5, not on every turn below it.
		if(turnsToBoss == 5 ) Sounds.inst.PlayFewRoundsToBoss();

		UI_Controller.inst.SetTurnsToBoss(BMLanguagePack.GetTranslatedString("TID_TURNS_TO_BOSS") + " " + turnsToBoss);
	}

	public void ResetTurnsToBoss()
	{
		bossInScene = false;
		// Assigns the field directly, skipping the setter's clamp, and then refreshes the text
		// itself.
		turnsToBoss = DEF_TURNS_TO_BOSS;
		UpdateTurnsToBossText();
	}


	public void IncreaseMultiplier()
	{
		multiplier++;
		UpdateMultiplierText();
	}
	void UpdateMultiplierText()
	{
		UI_Controller.inst.SetMultiplierText("X: " + multiplier);
	}








	#region Timer/*        * * * T I M E R  * * * E N D  * * * T I M E R  * * * T I M E R  * * * T I M E R  * * *        */

	IEnumerator Timer()
	{


		timer = startTime;


		timeOfGame = 0;


		UpdateTimerText();

		int lastSecond = 0;


		while (true)
		{
			//GO LAST SECOND TICKS
			if ((int)timer != lastSecond && timer <= 10)
			{
				lastSecond = (int)timer;

				if (lastSecond <=0 ) Sounds.inst.PlayClockTicLast();
				else
                {
					float timerNormal = 1;

					if(timer > 5f)
                    {
						float timer5Dist = timer - 5;
						// Tick intensity rises over seconds 10 to 5: at timer 8.3, (8.3 - 5) / 5 =
						// 0.66, so the value is 0.34; at 5 or below it stays 1.
						timerNormal = 1f - timer5Dist / 5f;
					}

					Sounds.inst.PlayClockTic(timerNormal);
				}
				
			}


			float waitTime = .07f;
			while (gameState != GameState.Play || pausedTimer) yield return new WaitForSeconds(.1f);
			yield return new WaitForSeconds(waitTime);
			timer -= waitTime;

			timeOfGame += waitTime;

			UpdateTimerText();
			if (timer <= 0)
			{
				// Clamped so the UI never shows a negative fraction before the hero is killed.
				timer = 0;
				UpdateTimerText();
				Map.inst.KillHero();
				yield break;
			}
		}
	}
	void UpdateTimerText()
	{
		// Sends the remaining fraction of startTime, not seconds.
		UI_Controller.inst.SetTimer(timer / startTime);
	}

	#endregion






	public static void SetEndState()
    {
		gameState = GameState.End;
    }

	void EndGame(bool won = false)
	{

		heroIsDead = true;

		SetEndState();

		// The string form only stops a coroutine started by name, which matches
		// StartCoroutine("Timer") in WaitOneFrameAndUpdateValues.
		StopCoroutine("Timer");


		 

		if(hiScBeaten)
        {
			Sounds.inst.PlayEndNewHiSc();
		}
		else
        {
			Sounds.inst.PlayEndResult();
		}

		UI_Controller.inst.Death();

		StartCoroutine("WaitForDeathAndSendValues");

		CheckHighscore();



	}


	public void CheckHighscore()
	{
		
		SaveHighscoreForMode(gameMode);
		
	}


	void SaveHighscoreForMode(GameMode mode)
	{
		// This local shadows the curHiSc field; PlayerPrefs.GetInt returns 0 for a missing key, so
		// any positive gold is saved on the first run.
		int curHiSc = PlayerPrefs.GetInt(IO_Controller.GiveHighscoreKey(mapSize, mode));
	

		if(curHiSc < gold)
		{
			PlayerPrefs.SetInt(IO_Controller.GiveHighscoreKey(mapSize, mode), gold);
		}

		PlayerPrefs.Save();
	}



	public void IncreaseTotalEnemiesHPby(int value)
	{
		allEnemiesTotalHP += value;

		Debug.LogWarning("<color=green>Increase</color>TotalEnemiesHPby: " + value + " allEnemiesTotalHP: " + allEnemiesTotalHP);
	}

	public void DecreaseTotalEnemiesHPby(int value)
	{
		allEnemiesTotalHP -= value;

		Debug.LogWarning("<color=red>Decrease</color>TotalEnemiesHPby: " + value + " allEnemiesTotalHP: " + allEnemiesTotalHP);
	}


	public void IncreaseEnemiesNr()
    {
		enemiesNr++;
		Debug.Log("Increased enemies nr: " + enemiesNr);
    }

	public void DecreaseEnemiesNr()
    {
		enemiesNr--;
		Debug.Log("Decreased enemies nr: " + enemiesNr);
    }



	public void Quit()
	{
		Application.Quit();
	}


	/*		P A U S E	 	P A U S E 		P A U S E 		P A U S E 		P A U S E 		P A U S E 	  P A U S E		*/

	public void ShowPause()
	{
		if (gameState == GameState.End) return;

		// The score is saved on every pause, so it is kept even if the app is closed from the
		// pause screen.
		CheckHighscore();

		pause = true;

		// Tutorial state is kept, so leaving the pause screen does not turn the tutorial into
		// normal play.
		if (gameState != GameState.Tutorial) gameState = GameState.Pause;

		UI_Controller.inst.ShowPause();
	}


	public void HidePause()
	{
		if (heroIsDead) return;
		pause = false;

		if (gameState == GameState.Pause) gameState = GameState.Play;

		UI_Controller.inst.HidePause();

		// Input is blocked for 0.1 s so the touch that closed the pause screen does not reach the
		// game; this is skipped if input is already blocked, so an existing block is not cleared
		// after 0.1 s.
		if (!InputHandler.block) StartCoroutine("UnblockInputAfterTime");

	}






	IEnumerator UnblockInputAfterTime()
    {
		InputHandler.block = true;
		yield return new WaitForSeconds(.1f);
		InputHandler.block = false;
	}




















	#region RESET GAME 	RESET GAME 		RESET GAME 		RESET GAME 		RESET GAME 		RESET GAME 		RESET GAME
	/// <summary>
	/// RESET GAME [][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][][]
	/// </summary>


	public void ResetGame()
	{
		pause = false;
		heroIsDead = false;
		bossInScene = false;

        Tutorial.wait = true;
        // LoadScene completes on a later frame, which is why the UI refresh and the timer start
        // are deferred to WaitOneFrameAndUpdateValues.
        SceneManager.LoadScene("Gameplay");
        gameState = GameState.Play;

		allEnemiesTotalHP = 0;
		enemiesNr = 0;
		

		turnsCount = 0;
		turnsToBoss = DEF_TURNS_TO_BOSS;
		turnsLeft = startTurns;

		// Read once per run, for the current map size and mode, and used by AddGold to spot a new
		// record.
		curHiSc = PlayerPrefs.GetInt(IO_Controller.GiveHighscoreKey(mapSize, gameMode));

		hiScBeaten = false;



		StopCoroutine("Timer");
		StartCoroutine(WaitOneFrameAndUpdateValues());

		StartCoroutine(WaitWithPerspectiv());
	}


	IEnumerator WaitOneFrameAndUpdateValues()
    {
		yield return null;



		// Timer mode runs the countdown, Normal mode shows moves taken, and Turns mode shows turns
		// remaining.
		if (gameMode == GameMode.Timer) StartCoroutine("Timer");
		else if (gameMode == GameMode.Normal) UI_Controller.inst.SetMoves(turnsCount);
		else UI_Controller.inst.SetTurnsLeft(turnsLeft);

		ResetValues();
		UpdateGold();
		UpdateTurnsToBossText();
		UpdateMultiplierText();
		
		UI_Controller.inst.ActivateRightMother(gameMode);
	}


	void ResetValues()
	{
		multiplier = 1;
		gold = 0;
		timeOfGame = 0;
		kills = 0;
	}

	public void ChooseSize(int size)
	{
		mapSize = size;

		Debug.Log("ChooseSize: " + size);
	}

	public void SetGameMode(GameMode mode)
	{
		gameMode = mode;
		Debug.Log("SetGameMode: " + mode);
	}

	public void StartNewGame()
	{
		StartCoroutine("NewGame");
	}

	IEnumerator NewGame()
	{
		yield return null;
		// Set before the reset so the new Map takes its dimensions from this controller.
		Map.getDimFromGameController = true;
		ResetGame();
	}


	#endregion






	public void DoneTurn(bool deTurns = true)
	{
		Debug.Log("Done turn");

		turnsCount++;
		// With deTurns false, the move is counted but no turn is spent.
		if (deTurns) turnsLeft--;

		if (gameMode == GameMode.Normal)
		{
			UI_Controller.inst.SetMoves(turnsCount);
		}
		if (gameMode == GameMode.Turns)
		{
			if (SomeTurnsLeft())
				UI_Controller.inst.SetTurnsLeft(turnsLeft);
			else
			{
				// In Turns mode, the move that brings turnsLeft from 1 to 0 kills the hero and
				// returns before the boss countdown and Map.inst.DoneTurn.
				ThereIsNoMoreTurns();
				return;
			}
		}

		TurnsToBoss--;
		
		
		Map.inst.DoneTurn();
	}



	bool SomeTurnsLeft()
	{
		return turnsLeft > 0;
	}



	void ThereIsNoMoreTurns ()
	{
		Debug.Log("ThereIsNoMoreTurns");

		UI_Controller.inst.SetTurnsLeft(turnsLeft);

		Map.inst.KillHero();
	}



	#region ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER ADDER
	/// <summary>
	/// A D D E R [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] [] []
	/// </summary>


	public void AddTurn(int amount)
	{
		turnsLeft += amount;
		UI_Controller.inst.SetTurnsLeft(turnsLeft);
	}

	public void AddTime(float time)
	{
		timer += time;
		// Added time is capped at startTime, so the bar never exceeds full.
		timer = timer > startTime ? startTime : timer;
	}


	public void AddKill ()
	{
		kills++;
	}

	#endregion



	public void CheckForBlockadeAroundHero ()
	{
		if (Map.inst.HeroIsSoroundedWithClosedBlockades())
		{
			InputHandler.block = true;
			// Input stays blocked, and the game ends after a 1.2 s delay.
			StartCoroutine(WaitWithEndGame());
		}
	}


	IEnumerator WaitWithEndGame()
    {
        yield return new WaitForSeconds(1.2f);
		EndGame();
    }

	public float TurnsNormal()
    {
		// Anything above 50 turns counts as full: 25 turns gives 0.5.
		if (turnsLeft > 50) return 1f;
		return turnsLeft / 50f;
    }

	public float TimerNormal()
    {
		return timer / startTime;
    }



	public void PauseTimerFor(float time)
    {
		StartCoroutine(PausingTimer(time));
    }


	IEnumerator PausingTimer(float time)
    {
		// While this flag is set, the Timer loop idles and no time is subtracted.
		pausedTimer = true;
		yield return new WaitForSeconds(time);
		pausedTimer = false;
    }

	int curHiSc;
	bool hiScBeaten;




	private void OnApplicationFocus(bool focus)
	{
		if(!focus)
        {
			// Losing focus after the run has ended does not open the pause screen; during play in
			// Gameplay it pauses automatically.
			if (gameState == GameState.End) return;


			if(SceneManager.GetActiveScene().name == "Gameplay")
            {
				ShowPause();
			}
			

		}
	}


	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Same rule as on focus loss: the app going to the background pauses a running game
			// but not an ended one.
			if (gameState == GameState.End) return;


			if (SceneManager.GetActiveScene().name == "Gameplay")
			{
				ShowPause();
			}


		}
	}






	public enum GameState { Play, Pause, Tutorial, End }
}
