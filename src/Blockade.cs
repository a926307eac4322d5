/*
 * Models a tile that stays shut for a number of turns. Each DoneTurn counts turnsToOpening down to
 * zero, and the first time it gets there the open animation and sound play. From then on, Compare
 * moves the hero onto the tile and ends the turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blockade : Tile {
    Text turnsLeft;
    internal int turnsToOpening = 5;

    Animator anim;
    /// <summary>
    /// Makes sure the open animation and sound fire only on the first turn the counter reaches
    /// zero.
    /// </summary>
    bool opened = false;


    protected override void Awake () {
        base.Awake ();
        turnsLeft = transform.Find ("Turns to opening").GetComponent<Text> ();
        anim = GetComponent<Animator> ();
    }

    public override void Compare (int tileId, Hero hero) {
        base.Compare (tileId, hero);
        if (turnsToOpening == 0) {
            Sounds.inst.PlayBlockadePass ();
            AnimateAndMoveHeroOnIt (tileId);	
            Map.inst.BlockInputForTime (DEF_BLOCKING_TIME);
            GameController.inst.DoneTurn (true);
        }
    }

    public override void DoneTurn () {
        base.DoneTurn ();
        turnsToOpening--;
        if (turnsToOpening == 0 && !opened) {
            anim.SetBool ("Opened", true);
            Sounds.inst.PlayBlockadeOpening ();
            opened = true;
        }
        // Clamped so that later turns leave it at 0 rather than negative, which keeps Compare's ==
        // 0 test true.
        if (turnsToOpening<0) {
            turnsToOpening = 0;
        }
        UpdateUI ();
    }

    public override void UpdateUI () {
        base.UpdateUI ();
        turnsLeft.text = turnsToOpening.ToString ();
    }

    public override void AddToPool () {
        base.AddToPool ();
        SetPositionOutSideOfView ();
        anim.SetBool ("Opened", false);
        opened = false;
        Map.inst.AddToPool (this);
    }


    public bool Opened () {
        return opened;
    }
}
