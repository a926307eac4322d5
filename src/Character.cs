/*
 * Gives a tile a maximum health value and a health label, and finds that label in Awake when none
 * was assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class Character : Tile
{

    public int maxHealthPoints;

    public Text healthText;


    protected override void Awake()
    {

        base.Awake();
        if (!healthText)
        {
            if (transform.Find("Health"))
            {
                healthText = transform.Find("Health").GetComponent<Text>();
            } else
            {
                // If no direct child is named Health, the label must sit under the first child; a
                // missing label there throws.
                healthText = transform.GetChild(0).Find("Health").GetComponent<Text>();
            }
        }

    }
}
