using UnityEngine;

public class Shield : Item
{

    /// <summary>
    /// 0 round, 1 rectangle, 2 magic: the hero's shield look and the sound.
    /// </summary>
    public int shieldType;

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);

        // The popup shows the real gain, so it is counted before the shield is added.
        Map.inst.MakePopupPointsToHeroShield(transform.position, Color.cyan, hero.CorrectShieldLvl(level));
        hero.AddShield(level, shieldType);
        PlayShieldSound();

        AnimateAndMoveHeroOnIt(tileId);
        Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

        GameController.inst.DoneTurn(true);
    }

    private void PlayShieldSound()
    {
        switch (shieldType)
        {
            case 0:
                Sounds.inst.PlayRoundShield();
                break;
            case 1:
                Sounds.inst.PlayRectangleShield();
                break;
            case 2:
                Sounds.inst.PlayMagicShield();
                break;
        }
    }
}
