using UnityEngine;

public class Potion : Item
{

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);

        // The popup shows only the health really restored, so it is counted before the potion is
        // used.
        Map.inst.MakePopupPointsToHeroHealth(transform.position, Color.red, hero.CorrectHealthLvl(level));
        Sounds.inst.PlayGetPotion();
        Sounds.inst.PlayAddHealth();
        hero.UsePotion(level);

        AnimateAndMoveHeroOnIt(tileId);
        Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

        GameController.inst.DoneTurn(true);
    }
}
