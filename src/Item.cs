using UnityEngine;
using UnityEngine.UI;

public class Item : Tile
{

    public enum ItemType { Potion, Shield, Gold }
    public ItemType itemType;

    /// <summary>
    /// The item's strength: what it gives when taken. It is also the shown number.
    /// </summary>
    public int level;

    public GameObject[] levels;

    protected int curLvl;

    private Text levelText;

    protected override void Awake()
    {
        base.Awake();
        levelText = transform.Find("Level").GetComponent<Text>();
    }

    public void SetLevel(int lvl)
    {

        // Throws for lvl at or past levels.Length. Afterwards exactly one level object is active.
        if (lvl >= levels.Length)
        {
            throw new System.Exception("Wrong level: " + lvl);
        }

        curLvl = lvl;

        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetActive(false);
        }

        levels[lvl].SetActive(true);
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        levelText.text = level.ToString();
    }

    public override void AddToPool()
    {
        base.AddToPool();
        SetPositionOutSideOfView();
        Map.inst.AddToPool(this);
    }
}
