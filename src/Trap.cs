/*
 * A trap that flips each turn between hidden, with strength 0, and shown, with strength equal to
 * its maximum health, until the hero steps on it. Stepping on it applies the current strength to
 * the hero; if the hero lives, the trap counts as killed and stops switching.
 */
using UnityEngine;

public class Trap : Enemy
{

    /// <summary>
    /// The strength shown on the label: 0 while hidden, maxHealthPoints while shown.
    /// </summary>
    private int curLvl;

    private GameObject inactive;
    private GameObject active;

    /// <summary>
    /// Set when the hero walks over the trap and cleared by OnCreate, so a reused trap switches
    /// again.
    /// </summary>
    private bool destroyed;

    /// <summary>
    /// Starts hidden, so the first DoneTurn shows the trap.
    /// </summary>
    public bool hidden = true;

    /// <summary>
    /// Needs a Ball child with Inactive and Active children.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        var ball = transform.Find("Ball");
        inactive = ball.Find("Inactive").gameObject;
        active = ball.Find("Active").gameObject;
    }

    public override void OnCreate()
    {
        base.OnCreate();
        destroyed = false;
    }

    public override void DoneTurn()
    {
        base.DoneTurn();
        if (!destroyed)
        {
            Switch();
        }
    }

    /// <summary>
    /// Each call flips the state, so a trap with maxHealthPoints 3 reads 3, 0, 3 on turns in a row.
    /// </summary>
    private void Switch()
    {
        if (hidden)
        {
            Show();
        } else
        {
            Hide();
        }
    }

    public void Show()
    {
        hidden = false;
        inactive.SetActive(false);
        active.SetActive(true);

        curLvl = maxHealthPoints;
        UpdateUI();

		Map.inst.PlayTrapShow ();
    }

    public void Hide()
    {
        hidden = true;
        inactive.SetActive(true);
        active.SetActive(false);

        curLvl = 0;
        UpdateUI();
        Map.inst.PlayTrapHide();
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        healthText.text = curLvl.ToString();
    }

    public override void AddToPool()
    {
        base.AddToPool();
        SetPositionOutSideOfView();
        Map.inst.AddToPool(this);
    }

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);

        // A hidden trap deals 0; a shown trap with maxHealthPoints 3 deals 3, less any shield.
        hero.CompareHP(curLvl);
        
        if (!hero.IsDead())
        {

            destroyed = true;

            // The sound tells a damaging hit apart from a safe pass.
            if (curLvl > 0)
            {
                Sounds.inst.PlayTrapHit();
            }
            else
            {
                Sounds.inst.PlayTrapSafePass();
            }

			AnimateAndMoveHeroOnIt (tileId);

            // The enemy total falls by the full maximum health even when the trap was hidden.
            GameController.inst.DecreaseTotalEnemiesHPby(maxHealthPoints);
            GameController.inst.DecreaseEnemiesNr();
            Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

			GameController.inst.AddKill ();
			GameController.inst.DoneTurn (true);
            
        }
    }

}
