/*
 * Holds the hero's health and shield, resolves each enemy hit against them, and drives the health,
 * damage and death animations. Enemies call CompareHP and then read IsDead to decide whether the
 * hero won. Death sets the end state, scales the hero up, destroys it and opens the death window.
 * The tutorial methods raise the canvases' sorting orders and restore the values recorded in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Hero : Character
{
    public int curHP;

    public int shieldLevel;

    public GameObject endParti;

    private Canvas mainCanvas;
    public Canvas healthCanvas;
    public Canvas shieldCanvas;
    public Canvas heroAnimCanvas;

    /// <summary>
    /// Set only by Die; enemies read it through IsDead right after CompareHP.
    /// </summary>
    private bool dead = false;

    private Text shieldLvlText;
    private GameObject shieldIcon;
    
    private Animator healthAnim;
    Animator anim;
    Animator glowAnim;
    Animator heroAnim;
    
    GameObject[] shields;
    private GameObject shieldsMother;

    private int mainCanvasOrder;
    private int healthCanvasOrder;
    private int shieldCanvasOrder;
    private int heroAnimCanvasOrder;

    /// <summary>
    /// Needs children named Shield, Health, hero anim and glow, and three children under hero
    /// anim/Shields; a missing one throws here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        shieldIcon = transform.Find("Shield").gameObject;
        shieldLvlText = shieldIcon.transform.GetChild(0).GetComponent<Text>();
        healthAnim = transform.Find("Health").GetComponent<Animator>();
        heroAnim = transform.Find("hero anim").GetComponent<Animator>();
        glowAnim = transform.Find("glow").GetComponent<Animator>();
        anim = GetComponent<Animator>();
        var shieldTrans = transform.Find("hero anim/Shields");
        shieldsMother = shieldTrans.gameObject;
        shields = new GameObject[]
        {
            shieldTrans.GetChild(0).gameObject,
            shieldTrans.GetChild(1).gameObject,
            shieldTrans.GetChild(2).gameObject
        };
        mainCanvas = GetComponent<Canvas>();

        // Recorded once so that AfterTutorial can put these canvases back after PrepareForTutorial
        // overrides them.
        mainCanvasOrder = mainCanvas.sortingOrder;
        healthCanvasOrder = healthCanvas.sortingOrder;
        shieldCanvasOrder = shieldCanvas.sortingOrder;
        heroAnimCanvasOrder = heroAnimCanvas.sortingOrder;

    }

    /// <summary>
    /// Compare hit points.
    /// </summary>
    public void CompareHP(int enemyHealth)
    {

        // The damage sound plays only when the hit is larger than the shield level measured before
        // the shield absorbs it.
        bool playSound = false;
        if (enemyHealth > shieldLevel)
        {
            playSound = true;
        }

        if (shieldLevel > 0)
        {

            // The original hit is kept because enemyHealth is reduced first; shield 3 against a
            // hit of 5 leaves 2 damage and shield -2, clamped to 0 and hidden, while shield 5
            // against 2 leaves shield 3 and -3 damage.
            int temp = enemyHealth;

            enemyHealth -= shieldLevel;
            shieldLevel -= temp;

            if (shieldLevel <= 0)
            {
                //Shield Break
                shieldLevel = 0;
                shieldsMother.SetActive(false);
            }

        } 

        // With no shield the whole hit reaches curHP.
        if (enemyHealth > 0)
        {
            curHP -= enemyHealth;
            Damage();
        }

        UpdateUI();
        Pulse();
        // Runs after the UI refresh, so the label shows the final HP even on death.
        CheckIfDead(playSound);

    }

    private void CheckIfDead(bool playSound)
    {
        if (playSound)
        {
            Sounds.inst.PlayTakingDamage();
        }

        if (curHP <= 0)
        {
            Die();
        }
    }

    public void Die()
    {

        // Marked before the end state and animation, so the calling enemy sees the death and skips
        // its kill rewards.
        dead = true;
        GameController.SetEndState();

        Sounds.inst.PlayDeath();
        Map.inst.RotateBackAllCards();
        StartCoroutine(DeathAnim());

    }

    private IEnumerator DeathAnim()
    {

        anim.SetTrigger("End");
        healthAnim.SetTrigger("End");
        heroAnim.SetTrigger("End");
        glowAnim.SetTrigger("End");

        // The puff starts as a child of the hero, centred on it.
        var endPuff = Instantiate(endParti, rectTrans);
        endPuff.transform.localPosition = new Vector3(0, 0, 0);

        float endTime = DEF_BLOCKING_TIME;
        Vector3 startScale = rectTrans.localScale;
        Vector3 targetScale = startScale * 1.48f;
        float time = 0f;

        // Grows the hero to 1.48 times its size over DEF_BLOCKING_TIME; the scale is set exactly
        // afterwards, since the last frame usually stops short of it.
        while (time < endTime)
        {
            rectTrans.localScale = Vector3.Lerp(startScale, targetScale, time / endTime);
            yield return null;
            time += Time.deltaTime;
        }
        rectTrans.localScale = targetScale;

        Destroy(gameObject);

        // Unity destroys objects at the end of the frame, so moving the puff to the map canvas now
        // keeps it alive after its old parent goes.
        endPuff.transform.parent = Map.inst.canvasTrans;
		GameController.inst.ShowDeathWindow ();
    }

    public void IncreaseMaxHP()
    {
        
        maxHealthPoints++;
        UpdateUI();
        Pulse();
    }

    internal void UsePotion(int level)
    {
        // Healing is capped at the maximum: curHP 8, max 10, level 5 gives 10.
        curHP += level;
        if (curHP > maxHealthPoints)
        {
            curHP = maxHealthPoints;
        }
        UpdateUI();
        Pulse();
    }
    
    public bool IsDead()
    {
        return dead;
    }

    public void AddShield(int lvl, int type)
    {

        // Zero or negative levels add nothing and leave the shield visuals unchanged.
        if (lvl <= 0)
        {
            return;
        }

        if (!shieldsMother.activeSelf)
        {
            shieldsMother.SetActive(true);
        }

        // A stronger shield replaces the level and the visible shield type; an equal or weaker one
        // adds 1, so shield 3 plus level 2 gives 4.
        if (lvl > shieldLevel)
        {
            shieldLevel = lvl;
            ActivateShield(type);
        } else
        {
            shieldLevel++;
        }

        UpdateUI();
    }

    private void ActivateShield(int type)
    {
        // Only one shield model shows at a time; type indexes the three found in Awake, and any
        // other value throws.
        for (int i = 0; i < shields.Length; i++)
        {
            shields[i].SetActive(false);
        }
        shields[type].SetActive(true);
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        healthText.text = curHP + "/" + maxHealthPoints;
        // The shield icon is hidden while the shield level is zero.
        if (shieldLevel == 0)
        {
            shieldIcon.SetActive(false);
        }
        else
        {
            shieldIcon.SetActive(true);
            shieldLvlText.text = shieldLevel.ToString();
        }
    }

    private void Pulse()
    {
        healthAnim.SetTrigger("Pulse");
    }

    private void Damage()
    {
        healthAnim.SetTrigger("Damage");
        anim.SetTrigger("Damage");
    }

    void Update()
    {
        // The D key kills the hero at once and the G key ends the turn, each frame the key goes
        // down.
        if (Input.GetKeyDown(KeyCode.D))
        {
            Die();
        }

        if (Input.GetKeyDown(KeyCode.G))
        {

            GameController.inst.DoneTurn(true);
        }
    }

    public Transform GetHealthTrans()
    {
        return healthText.transform;
    }

    public Transform GetShieldTrans()
    {
        return shieldLvlText.transform;
    }

    public override void PrepareForTutorial()
    {
        // Fixed orders; the shield canvas draws above the hero animation, health and main
        // canvases.
        mainCanvas.sortingOrder = 1110;
        healthCanvas.sortingOrder = 1112;
        heroAnimCanvas.sortingOrder = 1113;
        shieldCanvas.sortingOrder = 1114;
    }

    public override void AfterTutorial()
    {
        mainCanvas.sortingOrder = mainCanvasOrder;
        shieldCanvas.sortingOrder = shieldCanvasOrder;
        healthCanvas.sortingOrder = healthCanvasOrder;
        heroAnimCanvas.sortingOrder = heroAnimCanvasOrder;
    }


	
	/// <summary>
	/// Returns how much health a potion of this level would really add: max 10, current 7, level 5
	/// gives 3.
	/// </summary>
	public int CorrectHealthLvl (int lvl)
	{

		int dif = maxHealthPoints - curHP;
		if(lvl > dif)
		{
			return dif;
		}
		return lvl;
	}
	
	
	/// <summary>
	/// Returns the gain AddShield would give: shield 2 and level 5 give 3; any level not above the
	/// shield gives 1.
	/// </summary>
	public int CorrectShieldLvl (int lvl)
	{
		
		if(lvl > shieldLevel)
		{
			return lvl - shieldLevel;
		} 
		return 1;
	}


}
