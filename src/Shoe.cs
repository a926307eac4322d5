using UnityEngine;

public class Shoe : Item
{

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);

        Map.inst.MakePopupPointsToTopLeftAmount(transform.position, Color.white, level);
        GameController.inst.AddTurn(level);
        Sounds.inst.PlayAddMove();

        AnimateAndMoveHeroOnIt(tileId);
        Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

        // A bonus action: the move is counted, but no turn is spent.
        GameController.inst.DoneTurn(false);
    }
}
