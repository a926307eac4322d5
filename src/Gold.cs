using UnityEngine;

public class Gold : Item
{

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);

        Map.inst.MakePopupPointsToTopRight(transform.position, Color.yellow, level);
        GameController.inst.AddGold(level);
        PlayGoldSound();

        AnimateAndMoveHeroOnIt(tileId);
        Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

        GameController.inst.DoneTurn(true);
    }

    /// <summary>
    /// The sound follows the look (curLvl), not the amount: one, two or three coins, then a
    /// moneybag for every larger look.
    /// </summary>
    private void PlayGoldSound()
    {
        switch (curLvl)
        {
            case 0:
                Sounds.inst.PlayGetOneCoin();
                break;
            case 1:
                Sounds.inst.PlayGetTwoCoins();
                break;
            case 2:
                Sounds.inst.PlayGetThreeCoins();
                break;
            default:
                Sounds.inst.PlayGetMoneybag();
                break;
        }
    }
}
