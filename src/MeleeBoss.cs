/*
 * A boss enemy that hits the hero for its full maximum health. If the hero survives, the boss
 * grants a bonus, more maximum HP, a higher multiplier, gold and a kill, moves the hero onto its
 * tile and ends the turn.
 */
using UnityEngine;

public class MeleeBoss : Enemy
{
    
    public override void OnCreate()
    {
        base.OnCreate();
    }

    protected override void OnRotateEnd()
    {
        base.OnRotateEnd();
        Sounds.inst.PlayBossSpawn();
    }

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);
        hero.CompareHP(maxHealthPoints);

        // A dead hero gets none of the rewards, and the turn is not ended here.
        if (!hero.IsDead())
        {
            
            Sounds.inst.PlayBossKill();

            Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);
            
			Map.inst.GiveBossDeathBonus();
			AnimateAndMoveHeroOnIt (tileId);

			hero.IncreaseMaxHP ();
			GameController.inst.IncreaseMultiplier ();
            GameController.inst.DecreaseEnemiesNr();
			GameController.inst.AddGold(maxHealthPoints);

			Map.inst.MakePopupPointsToTopRight(transform.position, Color.yellow, maxHealthPoints);
			GameController.inst.AddKill ();
			
			GameController.inst.DoneTurn (true);
        }
    }

    /// <summary>
    /// Pooling the boss also restarts the boss turn counter and moves it out of view.
    /// </summary>
    public override void AddToPool()
    {
        base.AddToPool();
        GameController.inst.ResetTurnsToBoss();
        SetPositionOutSideOfView();
        Map.inst.AddToPool(this);
    }

	public override void UpdateUI ()
	{
		base.UpdateUI ();
		// The label shows the boss's maximum health as its strength.
		healthText.text = maxHealthPoints.ToString ();
	}
	
}
