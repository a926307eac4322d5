/*
 * Taking an hourglass adds its level in seconds with a popup and sound, moves the hero onto it,
 * blocks input briefly and ends the turn.
 */
using UnityEngine;

public class Hourglass : Item
{

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);

        Map.inst.MakePopupPointsToTopLeftAmount(transform.position, Color.white, level);
        GameController.inst.AddTime(level);
        Sounds.inst.PlayAddTime();

        AnimateAndMoveHeroOnIt(tileId);
        Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

        GameController.inst.DoneTurn(true);
    }
}
