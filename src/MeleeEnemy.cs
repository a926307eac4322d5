/*
 * A regular enemy whose look and sounds depend on one of several level objects. It hits the hero
 * for its maximum health; if the hero lives, the enemy awards points, gold and a kill, lowers the
 * tracked enemy totals, moves the hero onto its tile and ends the turn. Pooled enemies are moved
 * out of view and deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeleeEnemy:Enemy
{
    
    public GameObject[] levels;

    public Canvas bgCanvas;
    public Canvas[] canvases;

    /// <summary>
    /// Values 0, 1 and 2 pick the skeleton, ghost and mummy sounds; any other value plays none.
    /// </summary>
    public int curLvl;

    public override void OnCreate()
    {
        base.OnCreate();
    }

    protected override void OnRotateEnd()
    {
        base.OnRotateEnd();
        PlaySoundOnSpawn();
    }

    /// <summary>
    /// Called when the spawn rotation ends.
    /// </summary>
    private void PlaySoundOnSpawn()
    {
        switch (curLvl)
        {
            case 0:
                Sounds.inst.PlaySkeletonSpawn();
                break;
            case 1:
                Sounds.inst.PlayGhostSpawn();
                break;
            case 2:
                Sounds.inst.PlayMummySpawn();
                break;
        }
    }

    public override void AddToPool()
    {
        base.AddToPool();
        SetPositionOutSideOfView();
        // Deactivated once pooled, unlike the boss and trap, which are only moved out of view.
        gameObject.SetActive(false);
        Map.inst.AddToPool(this);
    }

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);
        // The enemy's strength is its maximum health, so the hero takes the full value minus any
        // shield.
        hero.CompareHP(maxHealthPoints);

        // If the hero died, no rewards are given and the turn is not ended here.
        if (!hero.IsDead())
        {
            PlayKillSound();

			AnimateAndMoveHeroOnIt (tileId);

            Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

			Map.inst.MakePopupPointsToTopRight(transform.position, Color.yellow, maxHealthPoints);
            // The same maximum health is taken off the enemies' total HP and paid out as gold.
            GameController.inst.DecreaseTotalEnemiesHPby(maxHealthPoints);
            GameController.inst.DecreaseEnemiesNr();
            GameController.inst.AddGold(maxHealthPoints);

			GameController.inst.AddKill ();
			GameController.inst.DoneTurn (true);
            
        }
    }

    private void PlayKillSound()
    {
        switch (curLvl)
        {
            case 0:
                Sounds.inst.PlaySkeletonKill();
                break;
            case 1:
                Sounds.inst.PlayGhostKill();
                break;
            case 2:
                Sounds.inst.PlayMummyKill();
                break;
        }
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        healthText.text = maxHealthPoints.ToString();
    }
    
    /// <summary>
    /// Levels at or beyond the array length throw with the level in the message; a negative level
    /// fails on the array index instead.
    /// </summary>
    public void SetLevel(int lvl)
    {
        
        if (lvl >= levels.Length)
        {
            throw new System.Exception("Wrong level: " + lvl);
        }

        curLvl = lvl;

        // All levels are hidden first, so exactly the chosen one shows.
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetActive(false);
        }

        levels[lvl].SetActive(true);
    }

    public override void PrepareForTutorial()
    {
        // The background sits one order below the other canvases.
        bgCanvas.sortingOrder = 1109;
        foreach (Canvas c in canvases)
        {
            c.sortingOrder = 1110;
        }
    }

    public override void AfterTutorial()
    {
        // Restores fixed orders, not values recorded at start.
        bgCanvas.sortingOrder = 1;
        foreach (Canvas c in canvases)
        {
            c.sortingOrder = 1000;
        }
    }
}
