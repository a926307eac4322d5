/*
 * Recycles tile objects so the map can reuse them instead of instantiating new ones each time.
 * Init must run first, because it stores the parent canvas transform and the scale used for new
 * instances, and it reads the variant counts from prefabs. Each Give method takes the last pooled
 * instance of its kind, or instantiates the prefab when that list is empty. AddToPool sorts a
 * returned tile back into its list by its runtime type name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pool {
    public GameObject meEnemyPrefab;
    public GameObject meBossPrefab;
    public GameObject itemPrefab;
    public GameObject barrelPrefab;
    public GameObject potionPrefab;
    public GameObject goldPrefab;
    public GameObject shieldPrefab;
    public GameObject blockPrefab;
    public GameObject trapPrefab;
    public GameObject hourglassPrefab;
    public GameObject shoePrefab;
    public GameObject barrelExplPrefab; 
    public GameObject reversePrefab; 
    public GameObject edgePrefab; 
    public GameObject puffPrefab; 
    public GameObject popupPointsPrefab;

    /// <summary>
    /// Multiplied together with the scale passed to Init onto the local scale of every newly
    /// instantiated tile.
    /// </summary>
    public float baseTileScale = 1f;

    List<MeleeEnemy> meEnemiesPool = new List<MeleeEnemy> ();
    List<MeleeBoss> meBossesPool = new List<MeleeBoss> ();
    List<Item> itemsPool = new List<Item> ();
    List<Barrel> barrelPool = new List<Barrel> ();
    List<Blockade> blockPool = new List<Blockade> ();
    List<Trap> trapsPool = new List<Trap> ();
    List<Gold> goldPool = new List<Gold> ();
    List<Potion> potionsPool = new List<Potion> ();
    List<Hourglass> hourglassPool = new List<Hourglass> ();
    List<Shoe> shoePool = new List<Shoe> ();
    List<BarrelExplosion> barrelExplPool = new List<BarrelExplosion> ();
    List<Reverse> reversePool = new List<Reverse> ();
    List<Edge> edgePool = new List<Edge> ();
    List<Puff> puffPool = new List<Puff> ();
    List<PopupPoints> popupPointsPool = new List<PopupPoints> ();
    List<Shield> shieldsPool = new List<Shield> ();

    /// <summary>
    /// Number of variants per kind. Init reads the potion and gold counts from the prefabs' levels
    /// arrays and sets the others to fixed values.
    /// </summary>
    int meBossTypesCount;
    int potionsTypesCount;
    int shieldsTypesCount;
    int goldTypesCount;
    int barrelsTypesCount;

    float scale;
    Transform canvasTrans;

    public int MeBossTypesCount => meBossTypesCount;

    public int PotionsTypesCount => potionsTypesCount;

    public int ShieldsTypesCount => shieldsTypesCount;

    public int GoldTypesCount => goldTypesCount;

    public int BarrelsTypesCount => barrelsTypesCount;

    public void Init (Transform canvasTrans, float scale) {
        this.canvasTrans = canvasTrans;
        this.scale = scale;
        
        meBossTypesCount = 1;
        // Requires potionPrefab and goldPrefab to carry Potion and Gold components. For example, a
        // levels array of four entries gives a count of 4.
        potionsTypesCount = potionPrefab.GetComponent<Potion> ().levels.Length;
        shieldsTypesCount = 3;
        goldTypesCount = goldPrefab.GetComponent<Gold> ().levels.Length;
        barrelsTypesCount = 1;
    }

    public MeleeEnemy GiveMeEnemy (int level) {
        var item = GetElementFromPool<MeleeEnemy> (meEnemiesPool, 0, meEnemyPrefab);
        // The level is applied after retrieval, so reused and new instances both get the requested
        // level.
        item.SetLevel (level);
        return item;
    }

    public MeleeBoss GiveMeBoss (int level) {
        var item = GetElementFromPool<MeleeBoss> (meBossesPool, 0, meBossPrefab);
        return item;
    }

    public Potion GivePotion (int lvl) {
        var item = GetElementFromPool<Potion> (potionsPool, 0, potionPrefab);
        item.itemType = Item.ItemType.Potion;
        item.SetLevel (lvl);
        return item;
    }

    public Shield GiveShield (int type) {
        var item = GetElementFromPool<Shield> (shieldsPool, 0, shieldPrefab);
        item.itemType = Item.ItemType.Shield;
        // The type value is stored as shieldType and is also passed as the level.
        item.shieldType = type;
        item.SetLevel (type);
        return item;
    }

    public Gold GiveGold (int lvl) {
        var item = GetElementFromPool<Gold> (goldPool, 0, goldPrefab);
        item.itemType = Item.ItemType.Gold;
        item.SetLevel (lvl);
        return item;
    }

    public Item GiveBarrel () {
        var item = GetElementFromPool<Barrel> (barrelPool, 0, barrelPrefab);
        return item;
    }

    public Blockade GiveBlockade () {
        var item = GetElementFromPool<Blockade> (blockPool, 0, blockPrefab);
        return item;
    }

    public Trap GiveTrap () {
        var item = GetElementFromPool<Trap> (trapsPool, 0, trapPrefab);
        return item;
    }

    public Hourglass GiveHourglass () {
        var item = GetElementFromPool<Hourglass> (hourglassPool, 0, hourglassPrefab);
        return item;
    }

    public Shoe GiveShoe () {
        var item = GetElementFromPool<Shoe> (shoePool, 0, shoePrefab);
        return item;
    }

    public BarrelExplosion GiveBarrelExpl () {
        var item = GetElementFromPool<BarrelExplosion> (barrelExplPool, 0, barrelExplPrefab);
        return item;
    }

    public Reverse GiveReverse () {
        var item = GetElementFromPool<Reverse> (reversePool, 0, reversePrefab);
        // Rotation is reset to zero on each hand-out, so a reused instance does not keep the
        // rotation it had when it was returned.
        item.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
        return item;
    }

    public Edge GiveEdge () {
        var item = GetElementFromPool<Edge> (edgePool, 0, edgePrefab);
        item.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
        return item;
    }

    public Puff GivePuff () {
        var item = GetElementFromPool<Puff> (puffPool, 0, puffPrefab);
        return item;
    }

    public PopupPoints GivePopupPoints () {
        var item = GetElementFromPool<PopupPoints> (popupPointsPool, 0, popupPointsPrefab);
        return item;
    }

    /// <summary>
    /// Generic fetch shared by every Give method. PoolType must be a Tile subclass present on the
    /// prefab, since the result is cast to Tile throughout. The optional sprites array, indexed by
    /// level, replaces the card sprite; every caller here passes no sprites and level 0.
    /// </summary>
    PoolType GetElementFromPool<PoolType> (List<PoolType> pool, int level, GameObject prefab, Sprite[] sprites = null) {
        // Takes from the end of the list, so the most recently returned tile is reused first and
        // the removal shifts no elements.
        if (pool.Count > 0) {
            var last = pool.Count - 1;
            var t = pool[last];
            pool.RemoveAt (last);
            if (sprites != null) {
                (t as Tile).card.sprite = sprites[level];
            }
            // Pooled tiles may be inactive, so they are switched on before OnCreate runs.
            if (!(t as Tile).gameObject.activeSelf) {
                (t as Tile).gameObject.SetActive (true);
            }
            (t as Tile).OnCreate ();
            return t;
        } else {
            // New instances are parented under the canvas given to Init. Their local scale becomes
            // the prefab's own scale times Init's scale and baseTileScale, e.g. 1 × 0.8 × 1.25 =
            // 1.0. They start at anchored position (-150, -150).
            var gO = GameObject.Instantiate (prefab, canvasTrans);
            var t = gO.GetComponent<PoolType> ();
            (t as Tile).rectTrans.localScale = (t as Tile).rectTrans.localScale * scale * baseTileScale;
            (t as Tile).rectTrans.anchoredPosition = new Vector2 (-150, -150);

            if (sprites != null) {
                (t as Tile).card.sprite = sprites[level];
            }
            (t as Tile).OnCreate ();
            return t;
        }

    }

    /// <summary>
    /// Matches on the exact type name, so each subclass needs its own case. For example, a Potion
    /// goes to potionsPool and never to the Item case, and a tile whose name matches no case is not
    /// stored. This only records the tile; Puff deactivates itself after calling.
    /// </summary>
    public void AddToPool (Tile tile) {
        switch (tile.GetType ().ToString ()) {
            case "MeleeEnemy":
                meEnemiesPool.Add (tile as MeleeEnemy);
                break;

            case "MeleeBoss":
                meBossesPool.Add (tile as MeleeBoss);
                break;

            case "Item":
                itemsPool.Add (tile as Item);
                break;

            case "Blockade":
                blockPool.Add (tile as Blockade);
                break;

            case "Trap":
                trapsPool.Add (tile as Trap);
                break;

            case "Gold":
                goldPool.Add (tile as Gold);
                break;

            case "Potion":
                potionsPool.Add (tile as Potion);
                break;

            case "Hourglass":
                hourglassPool.Add (tile as Hourglass);
                break;

            case "Shoe":
                shoePool.Add (tile as Shoe);
                break;

            case "Barrel":
                barrelPool.Add (tile as Barrel);
                break;

            case "BarrelExplosion":
                barrelExplPool.Add (tile as BarrelExplosion);
                break;

            case "Reverse":
                reversePool.Add (tile as Reverse);
                break;

            case "Edge":
                edgePool.Add (tile as Edge);
                break;

            case "Puff":
                puffPool.Add (tile as Puff);
                break;

            case "PopupPoints":
                popupPointsPool.Add (tile as PopupPoints);
                break;

            case "Shield":
                shieldsPool.Add (tile as Shield);
                break;
        }
    }
}
