/*
 * Runs the in-game tutorial. Every physics step a list of tips is polled, and the first tip whose
 * condition holds is shown: the background appears, input is blocked and the game state becomes
 * Tutorial. A tip's GetTip sets up the board and places the pointer panel or finger through Map
 * before it returns its localized text, and Showed stores a PlayerPrefs flag so the tip is not
 * shown again in later sessions. EndTutorial calls Map.AfterTutorial and then either unblocks
 * input after a short delay or pauses polling for 0.8 s, and sets the state back to Play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {
	public GameObject bg;

	public Transform panel;
	[HideInInspector]
	public TutorialPanel panelScript;

	public GameObject finger;

	public Text text;
	
	public static Tutorial inst;

	bool showing;

	/// <summary>
	/// Static and true at start, so no tip is polled until it is set to false; Wait sets it false
	/// after its pause.
	/// </summary>
	static public bool wait = true;
	/// <summary>
	/// Set by a tip during GetTip; EndTutorial then pauses polling instead of unblocking input.
	/// </summary>
	bool waitAfterEnd;

	/// <summary>
	/// The list order is the priority, because FixedUpdate shows only the first eligible tip on
	/// each pass.
	/// </summary>
	List <Tip> tips;
	
	void Awake () {
		inst = this;

		bg.SetActive (false);
		
		panelScript = panel.GetComponent<TutorialPanel>();

		InitTips ();
	}

	void InitTips(){
		tips = new List<Tip> ();

		tips.Add (new HeroCardTip ());
		tips.Add (new HeroHealthTip ());
		tips.Add (new MovementTip ());
		tips.Add (new MovementWithFingerTip ());
		tips.Add (new EnemyCardTip ());
		tips.Add (new PotionTip ());
		tips.Add (new ShieldTip ());
		tips.Add (new TrapTip ());
		tips.Add (new BarrelTip ());
		tips.Add (new ShoeTip ());
		tips.Add (new HourglassTip ());
		tips.Add (new BossCardTip ());
	}
	
	void FixedUpdate(){
		// if not waiting and no tip is showing
		if (!wait && !showing){

			// checking all tips
			for (int i = 0; i < tips.Count; i++){
				// The finger is hidden before GetTip runs, so a tip that shows the finger in
				// GetTip keeps it visible; Showed runs only after GetTip has prepared the board.
				if (tips[i].CanBeShowed()){

					// panel is needed or not
					finger.SetActive(false);
					panel.gameObject.SetActive(tips[i].PanelIsNeeded());

					ShowTip(tips[i].GetTip());
					tips[i].Showed();

					// showing first tip from the list of tips
					break;
				}
			}
		}
	}

	void ShowTip(string tip){
		Sounds.inst.PlayTutorialPopUp ();

		bg.SetActive (true);
		text.text = tip;
		showing = true;

		BlockInput ();

		// updating gameState
		GameController.gameState = GameController.GameState.Tutorial;
	}
	void BlockInput(){
		// Cancels a pending delayed unblock first; otherwise one started by an earlier EndTutorial
		// would clear the block 0.11 s into this new tip.
		StopUnblockingInput ();

		InputHandler.block = true;
	}

	public void WaitAfterEnd(){
		waitAfterEnd = true;
	}

	public void EndTutorial(){ 	
		// finish tut
		Map.inst.AfterTutorial ();
		
		finger.SetActive (false);
		showing = false;

		// In this branch input is not unblocked here; Wait hides the background and holds polling
		// off for 0.8 s.
		if (waitAfterEnd){
			waitAfterEnd = false;
			StartCoroutine(Wait());
		}
		else 
			UnblockInputAndHideBg ();
		
		// Writes out the tip flags set with PlayerPrefs.SetInt in Showed.
		PlayerPrefs.Save ();

		// updating gameState
		ChangeBackGameState ();
	}
	
	static void ChangeBackGameState(){
		// Reverts only from Tutorial, so a state set in the meantime is left as it is.
		if (GameController.gameState == GameController.GameState.Tutorial)
			GameController.gameState = GameController.GameState.Play;
	}

	void UnblockInputAndHideBg(){
		StopUnblockingInput ();
		
		// Started by name so that StopUnblockingInput can stop it by name.
		StartCoroutine ("UnblockInputAndHideBgAfterTime");
	}

	IEnumerator Wait(){
		wait = true;
		
		bg.SetActive (false);
		
		yield return new WaitForSeconds (0.8f);
		
		wait = false;
	}
	
	void StopUnblockingInput(){
		StopCoroutine ("UnblockInputAndHideBgAfterTime");
	}
	/// <summary>
	/// Keeps the block on for 0.11 s, then unblocks input and hides the background.
	/// </summary>
	IEnumerator UnblockInputAndHideBgAfterTime(){
		InputHandler.block = true;

		yield return new WaitForSeconds (0.11f);
		
		InputHandler.block = false;

		bg.SetActive (false);
	}

	public void SetPanelAt (Vector2 pos) {
		panelScript.SetPos (pos);
	}
	public void PointToPreparedCard(){
		Vector3 v3;
		
		Map.CardPos cp = Map.inst.PreparedCardRelativePos ();
		
		// for panel
		if (cp.ver == Map.Pos.Below) {
			v3 = Map.inst.PosAboveCard ();

			switch (cp.hor) {
				
				case Map.Pos.Center:
					panelScript.PlacePointerAtBottomCenter ();
					break;
				
				case Map.Pos.Left:
					panelScript.PlacePointerAtBottomLeft ();
					break;
				
				case Map.Pos.Right:
					panelScript.PlacePointerAtBottomRight ();
					break;
			}
			
		} 
		// if above
		else { 
			v3 = Map.inst.PosBelowCard ();
			
			switch (cp.hor) {
				
				case Map.Pos.Center:
					panelScript.PlacePointerAtTopCenter ();
					break;
				
				case Map.Pos.Left:
					panelScript.PlacePointerAtTopLeft ();
					break;
				
				case Map.Pos.Right:
					panelScript.PlacePointerAtTopRight ();
					break;
			}	
		}
		
		// placing panel in the right position
		SetPanelAt (v3);		
	}
	
	public void ShowFingerAbovePreparedCard(){
		Vector3 v3 = Map.inst.GetPreparedCardGlobalPosNotClosedBlockade ();	
		finger.SetActive (true);
		finger.transform.position = v3;
	}

	public void CheckPosBelowFinger(){
		// Passes the finger's screen position to the input handler as if the pointer were there.
		Map.inst.input.CheckMousePos (Camera.main.WorldToScreenPoint (finger.transform.position));
	}

	public void Skip(){
		// set showed for all tips
		foreach (Tip tip in tips)
			tip.Showed ();
		
		// No move follows a skip, so input is unblocked here even if the tip asked to wait.
		waitAfterEnd = false;
		EndTutorial ();
	}

	static public bool Showing(){
		// Returns false when no Tutorial exists.
		if (inst)
			return inst.showing;
		return false;
	}
}

/// <summary>
/// One tip: CanBeShowed decides eligibility, GetTip prepares the board and returns the text,
/// PanelIsNeeded chooses the panel over the finger, and Showed records it.
/// </summary>
public abstract class Tip{
	abstract public string GetTip();
	abstract public bool CanBeShowed();
	abstract public bool IsAlreadyShowed();
	abstract public bool PanelIsNeeded();
	abstract public void Showed();
}

class HeroCardTip : Tip {
	public bool showed = false;
	/// <summary>
	/// Field initializers run before the constructor body, so the text is looked up once, when the
	/// instance is created.
	/// </summary>
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_HERO_CARD");

	public HeroCardTip(){
		// The PlayerPrefs key matches the class name, and any value above 0 means the tip was
		// shown; every subclass below follows this pattern.
		showed = PlayerPrefs.GetInt("HeroCardTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Eligible only while turnsCount is 0.
		return !showed && GameController.turnsCount == 0;
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("HeroCardTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareHeroForTut ();
		Tutorial.inst.PointToPreparedCard ();

		return tip;
	}

	override public bool PanelIsNeeded(){ return true; }
}
class HeroHealthTip : Tip {
	public bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_HERO'S_HEALTH");

	public HeroHealthTip(){
		showed = PlayerPrefs.GetInt("HeroHealthTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// With no turn check it is eligible whenever it has not been shown; the list puts it right
		// after HeroCardTip.
		return !showed;
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("HeroHealthTip", 1);
	}

	override public string GetTip(){		
		Map.inst.PrepareHeroForTut ();
		Vector3 v3 = Map.inst.PosBelowCard ();
		Tutorial.inst.panelScript.PlacePointerAtTopCenter();
		Tutorial.inst.SetPanelAt (v3);

		Vector2 heroHealth  = Map.inst.GetHeroCurAndMaxHealth ();
		// The x and y of the vector fill format items 0 and 1 of the text.
		return string.Format(tip, heroHealth.x, heroHealth.y);
	}

	override public bool PanelIsNeeded(){ return true; }
}
class MovementTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_MOVEMENT");

	public MovementTip(){
		showed = PlayerPrefs.GetInt("MovementTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Eligible only while turnsCount is 0, like HeroCardTip.
		return !showed && GameController.turnsCount == 0;
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("MovementTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareCardsAroundHero ();
		Tutorial.inst.PointToPreparedCard ();

		return tip;
	}

	override public bool PanelIsNeeded(){ return true; }
}
class MovementWithFingerTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_MOVEMENT_WITH_FINGER");

	public MovementWithFingerTip(){
		showed = PlayerPrefs.GetInt("MovementWithFingerTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		return !showed && GameController.turnsCount == 0;
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("MovementWithFingerTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareCardsAroundHero ();
		// The finger goes over a card that isn't a closed blockade; a tap on it moves the hero
		// there through CheckPosBelowFinger.
		Tutorial.inst.ShowFingerAbovePreparedCard ();
		// Asks EndTutorial to pause polling instead of unblocking input once this tip closes.
		Tutorial.inst.WaitAfterEnd ();

		return tip;
	}

	/// <summary>
	/// No panel; the finger placed in GetTip does the pointing.
	/// </summary>
	override public bool PanelIsNeeded(){ return false; }
}

class EnemyCardTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_ENEMY");

	public EnemyCardTip(){
		showed = PlayerPrefs.GetInt("EnemyCardTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Needs turnsCount of at least 1 and a melee enemy on the map; the tips below also require
		// a count of at least 1 plus their own card check.
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsMeleeEnemy ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("EnemyCardTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareMeleeEnemyForTut ();
		Tutorial.inst.PointToPreparedCard ();

		// The character card's maximum level fills format item 0.
		int lvl = Map.inst.GetPreparedCharCardMaxLvl ();
		
		return string.Format(tip, lvl);
	}

	override public bool PanelIsNeeded(){ return true; }
}
class PotionTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_POTION");

	public PotionTip(){
		showed = PlayerPrefs.GetInt("PotionTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsPotion ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("PotionTip", 1);
	}

	override public string GetTip(){
		Map.inst.PreparePotionForTut ();
		Tutorial.inst.PointToPreparedCard ();

		// The item card's level fills format item 0; ShieldTip, BarrelTip, ShoeTip and
		// HourglassTip do the same.
		int lvl = Map.inst.GetPreparedItemCardLvl ();
		
		return string.Format(tip, lvl);
	}

	override public bool PanelIsNeeded(){ return true; }
}
class ShieldTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_SHIELD");

	public ShieldTip(){
		showed = PlayerPrefs.GetInt("ShieldTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Eligible only while a shield is on the map.
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsShield ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("ShieldTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareShieldForTut ();
		Tutorial.inst.PointToPreparedCard ();

		int lvl = Map.inst.GetPreparedItemCardLvl ();
		
		return string.Format(tip, lvl);
	}

	override public bool PanelIsNeeded(){ return true; }
}
class TrapTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_TRAP");

	public TrapTip(){
		showed = PlayerPrefs.GetInt("TrapTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsTrap ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("TrapTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareTrapForTut ();
		Tutorial.inst.PointToPreparedCard ();

		// The text is returned without formatting, because no level is passed.
		return tip;
	}

	override public bool PanelIsNeeded(){ return true; }
}
class BarrelTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_BARREL");

	public BarrelTip(){
		showed = PlayerPrefs.GetInt("BarrelTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Eligible only while a barrel is on the map.
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsBarrel ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("BarrelTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareBarrelForTut ();
		Tutorial.inst.PointToPreparedCard ();
		
		int lvl = Map.inst.GetPreparedItemCardLvl ();
		
		return string.Format(tip, lvl);
	}

	override public bool PanelIsNeeded(){ return true; }
}
class ShoeTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_SHOE");

	public ShoeTip(){
		showed = PlayerPrefs.GetInt("ShoeTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Eligible only while a shoe is on the map.
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsShoe ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("ShoeTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareShoeForTut ();
		Tutorial.inst.PointToPreparedCard ();
		
		int lvl = Map.inst.GetPreparedItemCardLvl ();
		
		return string.Format(tip, lvl);	
	}

	override public bool PanelIsNeeded(){ return true; }
}
class HourglassTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_HOURGLASS");

	public HourglassTip(){
		showed = PlayerPrefs.GetInt("HourglassTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Eligible only while an hourglass is on the map.
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsHourglass ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true;
		PlayerPrefs.SetInt("HourglassTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareHourglassForTut ();
		Tutorial.inst.PointToPreparedCard ();
		
		int lvl = Map.inst.GetPreparedItemCardLvl ();
		
		return string.Format(tip, lvl);
	}

	override public bool PanelIsNeeded(){ return true; }
}
class BossCardTip : Tip {
	bool showed = false;
	string tip = BMLanguagePack.GetTranslatedString ("TID_TUT_BOSS");

	public BossCardTip(){
		showed = PlayerPrefs.GetInt("BossCardTip", 0) > 0 ? true : false;
	}
	override public bool CanBeShowed(){
		// Eligible only while a melee boss is on the map.
		return !showed && GameController.turnsCount >= 1 && Map.inst.ThereIsMeleeBoss ();
	}
	override public bool IsAlreadyShowed(){
		return showed;
	}
	override public void Showed(){
		showed = true; 
		PlayerPrefs.SetInt("BossCardTip", 1);
	}

	override public string GetTip(){
		Map.inst.PrepareMeleBossForTut ();
		Tutorial.inst.PointToPreparedCard ();

		// Uses the character card's maximum level, as EnemyCardTip does.
		return string.Format(tip, Map.inst.GetPreparedCharCardMaxLvl ());
	}

	override public bool PanelIsNeeded(){ return true; }
}
