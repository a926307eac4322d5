/*
 * Builds and runs a square board of dim×dim card tiles stored in a flat row-major array, with the
 * hero dealt into the middle cell. Start sizes tiles, converts the two corner markers to canvas
 * coordinates and creates the hero. It then blocks input and deals the tiles one by one in random
 * order, unblocking input a second after the last one. New cards come from GiveRandomTile or
 * GiveRandomTileWithLvl, which take pooled tiles and pick a boss, enemy, item or special card.
 * Enemy levels are capped by a balancing budget built from hero health, board size and turn count,
 * and shared counters on GameController track enemy totals. Tutorial helpers mark cards in
 * tilesPreparedForTut, and the static InputHandler.block flag gates player input throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened Map is the one other code reaches.
    /// </summary>
    public static Map inst = null;
    
    /// <summary>
    /// When true, Awake replaces the inspector dim with GameController.mapSize before any sizing
    /// happens.
    /// </summary>
    public static bool getDimFromGameController = false;

    // Balancing
    [Header("Balance")]
    public AnimationCurve mainBalCurve = null;
    public AnimationCurve localBalCurve = null;
    public AnimationCurve nrOfEnemiesCurve = null;
    public Probability prob = null;

    /// <summary>
    /// Side length of the board; values of 2 or less make LoadMapAndUnblockInput throw, and
    /// tileScale is 4/dim.
    /// </summary>
    public int dim = 4;
    public int localCurveLength = 20;
    /// <summary>
    /// Fraction removed from the balancing value while the boss bonus lasts: 0.7 leaves 30% of the
    /// enemy HP budget.
    /// </summary>
    public float bossDeathBonus = 0.7f;
    /// <summary>
    /// Turns left with the reduced budget; GiveBossDeathBonus refills it and each DoneTurn
    /// decrements it down to zero.
    /// </summary>
    int bossDeathBonusLeft = 0;
    public int bossDeathBonusLength = 5;
    public int bossHealthDiff = 2;
    public int minEnemyLvl = 2;
    public int minGhostLevel = 3;
    public int minMummyLevel = 4;
    public int minTrapLevel = 8;
    /// <summary>
    /// Caps a random enemy's level at this share of the hero's max health, truncated to an int.
    /// </summary>
    public float enemiesMaxPartOfHeroHealth = 0.8f;
    public float maxBalancingValue = 0.7f;
    /// <summary>
    /// Recomputed by UpdateBalancingValue on every GiveMaxTotalEnemiesHP call; the initial 1 is
    /// never read before that.
    /// </summary>
    float balancingValue = 1f;

    public Pool pool = new Pool();
    public InputHandler input = new InputHandler();

    [Space]
    public Transform canvasTrans;
    /// <summary>
    /// Cell id = row * dim + col, row 0 at the top; the hero occupies one cell like any other tile.
    /// </summary>
    public Tile[] map;
    public RectTransform topLeftTrans;
    public RectTransform bottomRightTrans;

    Vector2 topLeftAnchPos;
    Vector2 bottomRightAnchPos;
    /// <summary>
    /// Cell sizes in canvas units, set in LoadMapAndUnblockInput; GiveMePosOfTile relies on them.
    /// </summary>
    float stepY;
    float stepX;
    public GameObject heroPrefab = null;
    /// <summary>
    /// Set by KillHero while input is blocked, so I_BlockForTime kills the hero instead of
    /// unblocking.
    /// </summary>
    [HideInInspector]
    bool killHeroAfterUnlocking = false;

    Hero hero = null;
    float tileScale;

    /// <summary>
    /// Cards highlighted for the tutorial; several getters treat element 0 as the current card, and
    /// AfterTutorial replaces the list.
    /// </summary>
    List<Tile> tilesPreparedForTut = new List<Tile>();

    private void Awake()
    {
        inst = this;
        if (getDimFromGameController)
            dim = GameController.mapSize;
        // The coroutine waits at least 3 seconds before touching map, by which point Start has
        // allocated it.
        StartCoroutine("RotateLightlyCards");
    }

    // Start is called before the first frame update
    void Start()
    {
        // Scale must come first because pool.Init and CreateHero both use tileScale; corners must
        // precede dealing, which derives cell steps from them.
        CalculateScale();
        LoadCorners();
        pool.Init(canvasTrans, tileScale);
        
        CreateHero();

        // Input stays blocked until UnblockInputAndActivateTutorial clears it after the dealing
        // finishes.
        InputHandler.block = true;

        // StartCoroutine runs the coroutine synchronously up to its first yield, so map already
        // holds its final array when input.Init receives it below.
        StartCoroutine("LoadMapAndUnblockInput");

        input.Init(this, ref map, ref hero, dim, topLeftTrans.position, bottomRightTrans.position);
    }

    #region Scale

    void CalculateScale()
    {
        // dim 4 gives 1, dim 5 gives 0.8, dim 8 gives 0.5.
        tileScale = 4.0f / dim;
    }

    #endregion

    #region Corners

    void LoadCorners()
    {
        topLeftAnchPos = GiveAnchPos(topLeftTrans.position);
        bottomRightAnchPos = GiveAnchPos(bottomRightTrans.position);
    }


    /// <summary>
    /// Converts a world position to canvas units by taking its screen pixel position and scaling by
    /// canvas size over screen size; e.g. screen x 540 on a 1080-wide screen with a 720-wide canvas
    /// gives 360, measured from the bottom-left.
    /// </summary>
    Vector2 GiveAnchPos(Vector2 pos)
    {
        Vector2 screenPos = Camera.main.WorldToScreenPoint(pos);
        Debug.Log("Screen.width: " + Screen.width + " Screen.height: " + Screen.height);

        Vector2 anchPos;

        RectTransform rect = canvasTrans.GetComponent<RectTransform>();
        anchPos.x = screenPos.x / Screen.width * rect.sizeDelta.x;
        anchPos.y = screenPos.y / Screen.height * rect.sizeDelta.y;
        Debug.Log("anchPos: " + anchPos);

        return anchPos;
    }


    #endregion

    void CreateHero()
    {
        hero = Instantiate(heroPrefab, canvasTrans).GetComponent<Hero>();
        hero.transform.localPosition = Vector3.zero;
        Debug.Log(hero.rectTrans.localScale);
        // Shrinks the hero to match the board, on top of the pool's base tile scale.
        hero.rectTrans.localScale *= tileScale * pool.baseTileScale;
        // Parks the hero off-board until dealing moves it into the middle cell.
        hero.rectTrans.anchoredPosition = new Vector2(-200, -200);
        hero.OnCreate();
        Debug.LogWarning(hero.name);
        Debug.Log(hero.rectTrans.localScale);
    }

    IEnumerator LoadMapAndUnblockInput()
    {
        // Map
        if (dim <= 2)
            throw new System.Exception("Dimension of the map is too small");

        map = new Tile[dim * dim];
        // Top is above bottom, so stepY is positive and rows are laid out downward from the
        // top-left.
        stepY = (topLeftAnchPos.y - bottomRightAnchPos.y) / dim;
        stepX = (bottomRightAnchPos.x - topLeftAnchPos.x) / dim;

        // Works out to (dim/2)*dim + dim/2: dim 5 gives 12, the exact centre; dim 4 gives 10 (row
        // 2, col 2), the lower-right of the four centre cells.
        int middleId = (map.GetLength(0) / dim / 2 * dim + dim / 2);

        // FILLING THE MAP
        List<int> ids = new List<int>();
        // ids holds every unfilled cell; drawing and removing a random one each iteration fills
        // every cell exactly once in shuffled order.
        for (int a = 0; a < map.Length; a++)
            ids.Add(a);

        for (int a = 0; a < map.GetLength(0); a++)
        {
            int randId = ids[Random.Range(0, ids.Count)];
            ids.Remove(randId);
            Vector2 newPos = GiveMePosOfTile(randId);
            // Every cell except the middle gets a freshly generated tile.
            if (randId != middleId)
            {
                Tile tile = GiveRandomTile();
                // Starts off-board, then slides into its cell after 0.1 s.
                tile.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, -200);
                tile.MoveToPosAfterTime(newPos, 0.1f);
                map[randId] = tile;

                tile.UpdateUI();
            }
            else
            {
                hero.rectTrans.anchoredPosition = new Vector2(-200, -200);
                hero.MoveToPosAfterTime(newPos);
                map[middleId] = hero;

                hero.UpdateUI();
            }

            // Stagger between dealt cards; a 4×4 board takes about 1.2 s to deal.
            yield return new WaitForSeconds(0.075f);
        }


        StartCoroutine(UnblockInputAndActivateTutorial());
    }

    /// <summary>
    /// The extra second lets the last dealt cards finish moving before the player can act and the
    /// tutorial continues.
    /// </summary>
    IEnumerator UnblockInputAndActivateTutorial()
    {
        yield return new WaitForSeconds(1f);
        InputHandler.block = false;
        Tutorial.wait = false;
    }

    internal Tile GiveRandomTile()
    {
        float num = Random.value;

        Tile result;
        // A boss is forced whenever none is on the board and the boss countdown has reached zero;
        // its level is hero max health plus bossHealthDiff. Unlike normal enemies, it only raises
        // the enemy count, not AllEnemiesTotalHP.
        if (!GameController.inst.BossInScene && GameController.inst.TurnsToBoss <= 0)
        {
            result = GiveMeleeBossWithLevel(hero.maxHealthPoints + bossHealthDiff);
            GameController.inst.IncreaseEnemiesNr();
            GameController.inst.BossInScene = true;
        }
        else if (GameController.inst.AllEnemiesTotalHP == 0)
        {
            result = RandomEnemy();
            GameController.inst.IncreaseTotalEnemiesHPby((result as Character).maxHealthPoints);
            GameController.inst.IncreaseEnemiesNr();
        }
        else
        {
            Probability.TilesTypes type = prob.RandomType();
            Debug.LogWarning(type);
            switch (type)
            {
                case Probability.TilesTypes.Item:
                    result = RandomItem(false);
                    break;

                case Probability.TilesTypes.Enemy:
                    // Below the HP budget, the level is random; at or above it, a minimum-level
                    // enemy is still placed, so the budget can be exceeded.
                    if (GameController.inst.AllEnemiesTotalHP < GiveMaxTotalEnemiesHP())
                        result = RandomEnemy();
                    else
                        result = RandomEnemy(minEnemyLvl);
                    // Every enemy's max health is added to the running total that the budget is
                    // checked against.
                    GameController.inst.IncreaseTotalEnemiesHPby((result as Character).maxHealthPoints);
                    GameController.inst.IncreaseEnemiesNr();
                    break;

                case Probability.TilesTypes.Blockade:
                    result = GiveBlockade();
                    break;
                case Probability.TilesTypes.Hourglass:
                    result = GiveHourglass();
                    break;
                case Probability.TilesTypes.Shoe:
                    result = GiveShoe();
                    break;
                default:
                    result = RandomItem();
                    break;
            }
        }

        result.UpdateUI();

        return result;
    }

    float GiveMaxTotalEnemiesHP()
    {
        UpdateBalancingValue();
        // Enemy HP budget = (current HP + shield) × cell count × balancing value; e.g. HP 10,
        // shield 2, dim 4, balancing 0.2 gives 12 × 16 × 0.2 = 38.4.
        return (hero.curHP + hero.shieldLevel) * dim * dim * balancingValue;
    }

    void UpdateBalancingValue()
    {
        // The local curve repeats every localCurveLength turns: turn 25 with length 20 samples it
        // at 5/20 = 0.25.
        int currRelativeTurn = GameController.turnsCount % localCurveLength;
        float localCurvePoint = (float)currRelativeTurn / localCurveLength;
        float local = localBalCurve.Evaluate(localCurvePoint);
        // The main curve is sampled at the raw turn count and read as a percentage.
        float main = mainBalCurve.Evaluate(GameController.turnsCount) / 100f;
        balancingValue = local * main * maxBalancingValue;

        if (bossDeathBonusLeft > 0)
        {
            // Keeps (1 − bossDeathBonus) of the value, so a 0.7 bonus leaves 30% of the budget for
            // the bonus turns.
            balancingValue -= bossDeathBonus * balancingValue;
        }

        Debug.Log("balancingValue: " + balancingValue);
    }

    public void GiveBossDeathBonus()
    {
        bossDeathBonusLeft = bossDeathBonusLength;
    }

    public void DecreaseBossDeathLeft()
    {
        if (bossDeathBonusLeft > 0)
            bossDeathBonusLeft--;
    }

    Tile GiveMeleeBossWithLevel(int healthLevel)
    {
        // Boss type follows level, wrapping past the pool's boss type count: with 3 types, level 7
        // gives id 6, then 6 % 3 = 0.
        int bossTypeId = healthLevel - 1;
        if (bossTypeId >= pool.MeBossTypesCount)
            bossTypeId %= pool.MeBossTypesCount;
        MeleeBoss melBoss = pool.GiveMeBoss(bossTypeId);
        melBoss.maxHealthPoints = healthLevel;

        return melBoss;
    }


    Tile RandomEnemy(int lvl = -1)
    {
        // Start with a cap of 80% of hero max health, then lower it to the remaining budget: max
        // 10 gives 8; budget 38.4 minus 33 already placed lowers it to 5.
        int maxHealthLevel = (int)(hero.maxHealthPoints * enemiesMaxPartOfHeroHealth);

        if (maxHealthLevel > GiveMaxTotalEnemiesHP() - GameController.inst.AllEnemiesTotalHP)
            maxHealthLevel = (int)(GiveMaxTotalEnemiesHP() - GameController.inst.AllEnemiesTotalHP);

        int healthLevel;
        // Unity's integer Random.Range excludes its upper bound, so levels run from minEnemyLvl to
        // maxHealthLevel − 1.
        if (lvl == -1)
            healthLevel = Random.Range(minEnemyLvl, maxHealthLevel);
        else
            healthLevel = lvl;

        Probability.EnemiesTypes enType = prob.RandomMeleeEnemyType();

        // Reverting
        if (healthLevel < minTrapLevel)
            enType = Probability.EnemiesTypes.Normal;

        Tile result;
        switch (enType)
        {
            case Probability.EnemiesTypes.Normal:
                result = GiveMeleeEnemyWithLevel(healthLevel);
                break;
            case Probability.EnemiesTypes.Trap:
                result = GiveTrapWithLevel(healthLevel);
                break;
            default:
                result = GiveMeleeEnemyWithLevel(healthLevel);
                break;
        }
        return result;
    }

    Tile GiveMeleeEnemyWithLevel(int healthLevel)
    {
        // Enemy variety unlocks by both level and turn: only type 0 at first, type 1 from
        // minGhostLevel after turn 20, type 2 from minMummyLevel after turn 40. The upper bound of
        // Random.Range is exclusive.
        int maxTypeForLevel = 1;

        if (healthLevel >= minGhostLevel && GameController.turnsCount >= 20)
        {
            maxTypeForLevel = 2;
        }
        if (healthLevel >= minMummyLevel && GameController.turnsCount >= 40)
        {
            maxTypeForLevel = 3;
        }

        int id = UnityEngine.Random.Range(0, maxTypeForLevel);
        MeleeEnemy melEnemy = pool.GiveMeEnemy(id);
        melEnemy.maxHealthPoints = healthLevel;

        return melEnemy;
    }

    Tile GiveTrapWithLevel(int healthLevel)
    {
        Trap tr = pool.GiveTrap();
        tr.maxHealthPoints = healthLevel;
        // Traps dealt on turn 0 start visible; later ones start hidden.
        if (GameController.turnsCount == 0)
            tr.Show();
        else
            tr.Hide();
        return tr;
    }

    Tile GiveBlockade()
    {
        Blockade blockade = pool.GiveBlockade();
        // Blockades, hourglasses and shoes always come at a fixed value of 5.
        blockade.turnsToOpening = 5;
        blockade.UpdateUI();
        return blockade;
    }

    Tile GiveHourglass()
    {
        Hourglass hourglass = pool.GiveHourglass();
        hourglass.level = 5;
        hourglass.UpdateUI();
        return hourglass;
    }

    Tile GiveShoe()
    {
        Shoe shoe = pool.GiveShoe();
        shoe.level = 5;
        shoe.UpdateUI();
        return shoe;
    }

    Tile RandomItem(bool onlySupport = false, int lvl = -1, bool notBarrel = false)
    {

        int itemLevel;
        if (lvl == -1)
            itemLevel = Random.Range(1, (int)(hero.maxHealthPoints * 0.6f));
        else
            itemLevel = lvl;


        Tile result;

        switch (prob.RandomItemType(onlySupport, notBarrel))
        {
            case Probability.ItemsTypes.Potion:
                result = GivePotionWithLevel(itemLevel);
                break;
            case Probability.ItemsTypes.Shield:
                result = GiveShieldWithLevel(itemLevel);
                break;
            case Probability.ItemsTypes.Gold:
                result = GiveGoldWithLevel(itemLevel);
                break;
            case Probability.ItemsTypes.Barrel:
                result = GiveBarrelWithLevel(itemLevel);
                break;
            default:
                result = GivePotionWithLevel(itemLevel);
                break;
        }
        return result;
    }

    Tile GivePotionWithLevel(int itemLevel)
    {
        int maxTypeForLevel = 2;
        // A third potion type joins the draw only after turn 100.
        if (GameController.turnsCount > 100)
            maxTypeForLevel = 3;

        int id = UnityEngine.Random.Range(0, maxTypeForLevel);
        Item potion = pool.GivePotion(id);
        potion.level = itemLevel;

        return potion;
    }

    /// <summary>
    /// Maps a 1-based item level to a 0-based type index, clamped to the last type: level 3 gives
    /// 2; level 7 with 5 types gives 4.
    /// </summary>
    int GetNotBiggerThanCount(int itemLevel, int count)
    {
        int level = itemLevel - 1;
        if (level >= count)
            level = count - 1;
        return level;
    }

    Tile GiveShieldWithLevel(int itemLevel)
    {
        int level = GetNotBiggerThanCount(itemLevel, pool.ShieldsTypesCount);

        Item result = pool.GiveShield(level);
        result.level = itemLevel;
        return result;
    }

    Tile GiveGoldWithLevel(int itemLevel)
    {
        int level = GetNotBiggerThanCount(itemLevel, pool.GoldTypesCount);

        Item gold = pool.GiveGold(level);
        gold.level = itemLevel;
        return gold;
    }

    Tile GiveBarrelWithLevel(int itemLevel)
    {
        int level = GetNotBiggerThanCount(itemLevel, pool.BarrelsTypesCount);

        Item barrel = pool.GiveBarrel();
        barrel.level = level;
        barrel.level = itemLevel;
        return barrel;
    }

    #region Internal

    /// <summary>
    /// Uses the same middle-cell formula as the dealing, returning the tile that was there to the
    /// pool before the hero takes the cell.
    /// </summary>
    void PlaceHeroInTheMiddle()
    {
        int id = (map.GetLength(0) / dim / 2 * dim + dim / 2);

        hero.rectTrans.anchoredPosition = new Vector2(-200, -200);
        hero.MoveToPosAfterTime(GiveMePosOfTile(id));

        map[id].AddToPool();
        map[id] = hero;
    }
    #endregion


    void ScaleTiles()
    {
        // Boards of 4 or fewer per side keep their tiles' scale; larger ones shrink each tile by
        // 4/dim.
        if (dim <= 4) return;

        foreach (Tile tile in map)
        {
            tile.rectTrans.localScale *= 4.0f / dim;
        }
    }

    void UpdateAllTilesUI()
    {
        foreach (Tile tile in map)
        {
            tile.UpdateUI();
        }
    }

    public void AddToPool(Tile tile)
    {
        pool.AddToPool(tile);
    }

    /// <summary>
    /// Returns the centre of a cell in canvas units: dim 4, id 6 gives col 2 and row 1, so x = left
    /// + 2.5·stepX and y = top − 1.5·stepY.
    /// </summary>
    public Vector2 GiveMePosOfTile(int id)
    {
        int x = id % dim;
        int y = id / dim;
        float posX = topLeftAnchPos.x + stepX / 2 + x * stepX;
        float posY = topLeftAnchPos.y - stepY / 2 - y * stepY;
        return new Vector2(posX, posY);
    }

    /// <summary>
    /// map[id] must be an Item; it is swapped for a tile of the same level, biased toward support
    /// and excluding barrels. The new tile snaps straight into the cell without rotating.
    /// </summary>
    public void OpenBarrel(int id)
    {
        int level = (map[id] as Item).level;
        map[id].AddToPool();
        map[id] = GiveRandomTileWithLvl(level, true, true);
        map[id].rotate = false;
        map[id].rectTrans.anchoredPosition = GiveMePosOfTile(id);
    }

    /// <summary>
    /// Same selection as GiveRandomTile but with a fixed level and no boss branch; a Blockade roll
    /// yields an item instead.
    /// </summary>
    internal Tile GiveRandomTileWithLvl(int lvl, bool moreSupport = false, bool notBarrel = false)
    {
        float num = Random.value;

        Tile result;
        if (GameController.inst.AllEnemiesTotalHP == 0)
        {
            result = RandomEnemy(lvl);
            GameController.inst.IncreaseTotalEnemiesHPby((result as Character).maxHealthPoints);
            GameController.inst.IncreaseEnemiesNr();
        }
        else if (moreSupport && ((float)hero.curHP / hero.maxHealthPoints) <= 0.5f)
        {
            result = RandomItem(true, lvl, notBarrel);
        }
        else
        {
            Probability.TilesTypes type = prob.RandomType();
            Debug.LogWarning(type);
            switch (type)
            {
                case Probability.TilesTypes.Item:
                    result = RandomItem(false, lvl, notBarrel);
                    break;

                case Probability.TilesTypes.Enemy:
                    if (GameController.inst.AllEnemiesTotalHP < GiveMaxTotalEnemiesHP())
                        result = RandomEnemy(lvl);
                    else
                        result = RandomEnemy(minEnemyLvl);
                    GameController.inst.IncreaseTotalEnemiesHPby((result as Character).maxHealthPoints);
                    GameController.inst.IncreaseEnemiesNr();
                    break;

                case Probability.TilesTypes.Blockade:
                    result = RandomItem(false, lvl, notBarrel);
                    break;
                case Probability.TilesTypes.Hourglass:
                    result = GiveHourglass();
                    break;
                case Probability.TilesTypes.Shoe:
                    result = GiveShoe();
                    break;
                default:
                    result = RandomItem(false, lvl, notBarrel);
                    break;
            }
        }

        result.UpdateUI();

        return result;
    }

    /// <summary>
    /// Each tile advances its own turn state, then one turn of the boss bonus is used up.
    /// </summary>
    public void DoneTurn()
    {
        foreach (Tile tile in map)
            tile.DoneTurn();
        DecreaseBossDeathLeft();
    }

    public void RotateBackAllCards()
    {
        // The hero is the only tile left as it is.
        foreach (Tile tile in map)
            if (tile.GetType() != typeof(Hero))
                tile.RotateBack();
    }

    public void MakePuff(int tileId)
    {
        int heroId = GiveHeroId();

        Vector2 heroPos = GiveMePosOfTile(heroId);
        Vector2 tilePos = GiveMePosOfTile(tileId);
        Vector2 direction = tilePos - heroPos;


        // Equivalent to the midpoint between the hero's cell and the target cell.
        Vector2 puffPos = heroPos + direction.normalized * (direction.magnitude / 2f);

        Puff puff = pool.GivePuff();

        puff.rectTrans.SetParent(canvasTrans);
        puff.rectTrans.anchoredPosition = puffPos;
        // Resets z to 0 after anchoring, so the puff sits flat on the canvas plane.
        puff.rectTrans.localPosition = new Vector3(puff.rectTrans.localPosition.x, puff.rectTrans.localPosition.y, 0);
        puff.gameObject.SetActive(true);
    }

    /// <summary>
    /// Finds the hero by exact type with a linear scan; falls back to 0 if no cell holds a Hero.
    /// </summary>
    public int GiveHeroId()
    {
        for (int a = 0; a < map.Length; a++)
            if (map[a].GetType() == typeof(Hero))
                return a;
        return 0;
    }

    #region Popups Utils
    public void MakePopupPointsToTopLeft(Vector2 pos, Color color, int nr)
    {
        MakePopupPoints(pos, TopBar.inst.FlPoTarget, color, nr);
    }

    public void MakePopupPointsToTopLeftAmount(Vector2 pos, Color color, int nr)
    {
        MakePopupPoints(pos, TopBar.inst.FlPoTargetLeftAmount, color, nr);
    }

    public void MakePopupPointsToTopRight(Vector2 pos, Color color, int nr)
    {
        MakePopupPoints(pos, TopBar.inst.FlPoTargetRight, color, nr);
    }

    public void MakePopupPointsToHeroHealth(Vector2 pos, Color color, int nr)
    {
        MakePopupPoints(pos, hero.GetHealthTrans(), color, nr);
    }

    public void MakePopupPointsToHeroShield(Vector2 pos, Color color, int nr)
    {
        MakePopupPoints(pos, hero.GetShieldTrans(), color, nr);
    }

    /// <summary>
    /// pos is a world position; after parenting to the canvas, only x and y are taken from it and
    /// the popup's own z is kept.
    /// </summary>
    void MakePopupPoints(Vector2 pos, Transform targetTrans, Color color, int nr)
    {
        PopupPoints popup = pool.GivePopupPoints();
        popup.rectTrans.SetParent(canvasTrans);
        popup.rectTrans.localPosition = Vector3.zero;

        popup.transform.position = new Vector3(pos.x, pos.y, popup.transform.position.z);

        popup.SetColor(color);
        popup.SetNumber(nr);

        popup.MoveTo(targetTrans);
    }


    #endregion

    public void BlockInputForTime(float blocktime)
    {
        // A request only replaces the running block when it is longer than input.blockTime; the
        // named coroutine is stopped and restarted, so the new wait starts now.
        if (blocktime > input.blockTime)
        {
            StopCoroutine("I_BlockForTime");
            StartCoroutine("I_BlockForTime", blocktime);
        }
    }

    IEnumerator I_BlockForTime(float blocktime)
    {
        InputHandler.block = true;
        yield return new WaitForSeconds(blocktime);
        // While a tutorial is showing, input stays blocked after the wait. A pending kill also
        // leaves it blocked, because the hero dies instead.
        if (!Tutorial.Showing())
        {
            if (killHeroAfterUnlocking)
            {
                hero.Die();
            }
            else
            {
                InputHandler.block = false;
            }
        }
    }

    IEnumerator RotateLightlyCards()
    {
        while (true)
        {
            float randomTime = Random.Range(3f, 5f);
            yield return new WaitForSeconds(randomTime);
            int randId = Random.Range(0, map.Length);
            // Skips cells that are still empty, such as during dealing.
            if (map[randId])
                map[randId].StartLightRotate();
        }
    }

    public bool HeroIsSoroundedWithClosedBlockades()
    {
        List<int> tilesAround = input.GiveIdsOfTilesAroundHero();

        // The type check runs first, so every cast to Blockade in BlocksAreClosed succeeds; an
        // empty neighbour list passes both checks.
        if (EveryTileAroundHeroIsBlockade(tilesAround) && BlockadesAreClosed(tilesAround))
            return true;

        return false;
    }

    bool BlockadesAreClosed(List<int> tilesAround)
    {
        foreach (int id in tilesAround)
            if ((map[id] as Blockade).Opened())
                return false;
        return true;
    }

    bool EveryTileAroundHeroIsBlockade(List<int> tilesAround)
    {
        foreach (int id in tilesAround)
            if (map[id].GetType().ToString() != "Blockade")
                return false;
        return true;
    }

    public bool TooManyEnemies()
    {
        // Example: dim 4 with the curve at 25 allows 16 × 0.25 = 4 enemies, so a fifth makes this
        // true.
        return GameController.inst.EnemiesNr >
            (dim * dim) * (nrOfEnemiesCurve.Evaluate(GameController.turnsCount) / 100f);
    }

    public void KillHero()
    {
        // While input is blocked, the death is deferred until I_BlockForTime finishes its wait.
        if (InputHandler.block)
        {
            killHeroAfterUnlocking = true;
        }
        else
        {
            hero.Die();
        }
    }

    #region Tut Methods

    public Vector3 GetGlobalHeroPos()
    {
        return hero.transform.position;
    }

    public Vector3 GetPreparedCardGlobalPos()
    {
        return tilesPreparedForTut[0].transform.position;
    }

    /// <summary>
    /// Returns the first prepared card that is not a closed blockade, falling back to the first
    /// card.
    /// </summary>
    public Vector3 GetPreparedCardGlobalPosNotClosedBlockade()
    {
        for (int a = 0; a < tilesPreparedForTut.Count; a++)
        {
            if (tilesPreparedForTut[a].GetType().ToString() == "Blockade")
            {
                if ((tilesPreparedForTut[a] as Blockade).Opened())
                    return tilesPreparedForTut[a].transform.position;
            }
            else
            {
                return tilesPreparedForTut[a].transform.position;
            }
        }

        return tilesPreparedForTut[0].transform.position;
    }

    public void PrepareHeroForTut()
    {
        hero.PrepareForTutorial();
        tilesPreparedForTut.Add(hero);
    }

    public Vector2 GetHeroCurAndMaxHealth()
    {
        return new Vector2(hero.curHP, hero.maxHealthPoints);
    }

    

    #region Card Pos
    public enum Pos : byte { Above, Below, Center, Left, Right }
    public struct CardPos
    {
        public Pos ver, hor;
    }

    public CardPos PreparedCardRelativePos()
    {
        int id = GetIdOfCard(tilesPreparedForTut[0]);

        if (id == -1)
            throw new System.Exception("Didn't find card");

        int row = id / dim;
        int col = id % dim;

        CardPos result;

        // On a 3×3 board, row 0 is Above and the rest Below, while column 1 counts as Center. On
        // larger boards, the top half is Above and the left half is Left.
        if (dim == 3)
        {
            if (row > 0)
                result.ver = Pos.Below;
            else
                result.ver = Pos.Above;

            if (col == 1)
                result.hor = Pos.Center;
            else if (col < 1)
                result.hor = Pos.Left;
            else
                result.hor = Pos.Right;
        }
        else
        {
            // dim 4, id 9: row 2 > 1 gives Below, and col 1 < 2 gives Left. On a 5×5 board, the
            // middle row counts as Below.
            if (row > dim/2-1)
                result.ver = Pos.Below;
            else
                result.ver = Pos.Above;

            if (col < dim/2)
                result.hor = Pos.Left;
            else
                result.hor = Pos.Right;
        }

        return result;
    }

    int GetIdOfCard(Tile tile)
    {
        for (int a = 0; a < map.Length; a++)
            if (map[a] == tile)
                return a;

        return -1;
    }
    #endregion

    public Vector2 PosAboveCard()
    {
        // A throwaway child offset 96 units above the card's pivot yields the world point just
        // above it; Destroy removes the child at the end of the frame.
        GameObject child = new GameObject("child");
        child.transform.SetParent(tilesPreparedForTut[0].transform);
        RectTransform rect = child.AddComponent<RectTransform>();
        child.transform.localPosition = Vector3.zero;
        rect.anchoredPosition = new Vector2(0, 96);

        Vector2 position = rect.position;
        Destroy(child);
        return position;
    }

    public Vector2 PosBelowCard()
    {
        GameObject child = new GameObject("child");
        child.transform.SetParent(tilesPreparedForTut[0].transform);
        RectTransform rect = child.AddComponent<RectTransform>();
        child.transform.localPosition = Vector3.zero;
        rect.anchoredPosition = new Vector2(0, -87.5f);

        Vector2 position = rect.position;
        Destroy(child);
        return position;
    }

    #region Prepare Methods

    public bool ThereIsMeleeEnemy()
    {
        return ThereIs("MeleeEnemy");
    }

    /// <summary>
    /// Matches the exact runtime type name and ignores tiles still sliding into place.
    /// </summary>
    bool ThereIs(string type)
    {
        foreach (Tile tile in map)
        {
            if ((tile.GetType().ToString() == type) && !tile.I_MoveToPos_isRunning())
            {
                return true;
            }
        }
        return false;
    }

    public void PrepareMeleeEnemyForTut()
    {
        PrepareCardForTut("MeleeEnemy");
    }

    public void PrepareCardForTut(string type)
    {
        Tile tile;
        bool done = false;
        // Every matching tile that has stopped moving is prepared, not only the first. If none is
        // found, the exception lists the types of all cells.
        foreach (Tile t in map)
        {
            if ((t.GetType().ToString() == type) && !t.I_MoveToPos_isRunning())
            {
                tile = t;
                tile.PrepareForTutorial(); 
                tilesPreparedForTut.Add(tile);
                done = true;
            }
        }

        if (!done)
        {
            string s = string.Empty;
            foreach (Tile t in map)
                s += t.GetType().ToString() + "\n";
            throw new System.Exception("Can not prepare card of type: " + type + "\nList:\n" + s);
        }
    }

    /// <summary>
    /// Both getters assume the first prepared card has the matching base type; otherwise the cast
    /// yields null.
    /// </summary>
    public int GetPreparedCharCardMaxLvl()
    {
        return (tilesPreparedForTut[0] as Character).maxHealthPoints;
    }
    public int GetPreparedItemCardLvl()
    {
        return (tilesPreparedForTut[0] as Item).level;
    }

    public bool ThereIsPotion()
    {
        return ThereIs("Potion");
    }

    public void PreparePotionForTut()
    {
        PrepareCardForTut("Potion");
    }

    public bool ThereIsShield()
    {
        return ThereIs("Shield");
    }

    public void PrepareShieldForTut()
    {
        PrepareCardForTut("Shield");
    }

    public bool ThereIsTrap()
    {
        return ThereIs("Trap");
    }

    public void PrepareTrapForTut()
    {
        PrepareCardForTut("Trap");
    }

    public bool ThereIsBarrel()
    {
        return ThereIs("Barrel");
    }

    public void PrepareBarrelForTut()
    {
        PrepareCardForTut("Barrel");
    }

    public bool ThereIsShoe()
    {
        return ThereIs("Shoe");
    }

    public void PrepareShoeForTut()
    {
        PrepareCardForTut("Shoe");
    }

    public bool ThereIsHourglass()
    {
        return ThereIs("Hourglass");
    }

    public void PrepareHourglassForTut()
    {
        PrepareCardForTut("Hourglass");
    }

    public void PrepareCardsAroundHero()
    {
        List<int> ids = input.GiveIdsOfTilesAroundHero();

        foreach (int a in ids)
        {
            map[a].PrepareForTutorial();
            tilesPreparedForTut.Add(map[a]);
        }
    }

    public bool ThereIsMeleeBoss()
    {
        return ThereIs("MeleeBoss");
    }

    public void PrepareMeleBossForTut()
    {
        PrepareCardForTut("MeleeBoss");
    }
    #endregion

    public void AfterTutorial()
    {
        foreach (Tile tile in tilesPreparedForTut)
            tile.AfterTutorial();

        tilesPreparedForTut = new List<Tile>();
    }
    #endregion

    public void PlayTrapHide()
    {
        // Turn-0 traps are dealt visible, so no trap sound plays on the first turn.
        if (GameController.turnsCount == 0)
            return;

        List<int> ids = input.GiveIdsOfTilesAroundHero();

        foreach (int id in ids)
        {
            // Plays at most one sound, however many hidden traps surround the hero.
            if (map[id].GetType().ToString() == "Trap" && (map[id] as Trap).hidden)
            {
                Sounds.inst.PlayTrapHide();
                break;
            }
        }
    }

    public void PlayTrapShow()
    {
        if (GameController.turnsCount == 0)
            return;

        List<int> ids = input.GiveIdsOfTilesAroundHero();

        foreach (int id in ids)
        {
            if (map[id].GetType().ToString() == "Trap" && !(map[id] as Trap).hidden)
            {
                Sounds.inst.PlayTrapShow();
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        input.Update();
    }
}
