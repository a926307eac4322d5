/*
 * Picks random tile, item and enemy kinds by weighted roulette, using one of three weight sets
 * chosen by the current game mode: normal, timer, or turns for any other mode. Each public Random
 * method builds a float array of weights from the chosen set and passes it to the shared array
 * overload. The returned index is cast to the matching enum, so array order must follow enum
 * order.
 */
using UnityEngine;

[System.Serializable]
public class Probability {
    public Probabilities normal;
    public Probabilities timer;
    public Probabilities turns;

    public enum TilesTypes : byte {
        Item,
        Enemy,
        Blockade,
        Hourglass,
        Shoe
    }

    [System.Serializable]
    public struct Probabilities {
        public float item;
        public float enemy;
        public float block;
        public float hourglass;
        public float shoe;

        [Space]
        public ItemsProbs itemsProbs;
        [Space]
        public MeleeEnemiesProbs meEnemyProbs;
    }

    public TilesTypes RandomType () {
        int id = 0;
        if (GameController.inst.gameMode == GameController.GameMode.Normal) {
            id = RandomId (normal);

        } else {
            if (GameController.inst.gameMode == GameController.GameMode.Timer) {
                id = RandomId (timer);
            } else {
                id = RandomId (turns);
            }
        }
        return (TilesTypes) id;
    }

    /// <summary>
    /// The struct arrives as a copy, so zeroing enemy here leaves the serialized weights untouched.
    /// Hourglass and shoe weights are scaled by 3 − 2·x of the GameController value: x = 0 triples
    /// the weight, 0.5 doubles it and 1 keeps it.
    /// </summary>
    int RandomId (Probabilities data) {
        if (Map.inst.TooManyEnemies ()) {
            data.enemy = 0;
        }
        float[] probs = new float[] {
            data.item,
            data.enemy,
            data.block,
            ((2 - 2 * GameController.inst.TimerNormal ()) + 1) * data.hourglass,
            ((2 - 2 * GameController.inst.TurnsNormal ()) + 1) * data.shoe
        };
        return RandomId (probs);
    }

    /// <summary>
    /// Draws a point in [0, total] and walks the weights, subtracting each one until a weight
    /// exceeds what remains. For example, weights {1, 2, 1} give a total of 4, and Random.value 0.6
    /// gives a point of 2.4. Since 2.4 ≥ 1 the remainder is 1.4, and 1.4 &lt; 2 returns index 1. If
    /// no index is hit, as when every weight is zero, the method falls back to 0.
    /// </summary>
    int RandomId (float[] probs) {
        float total = 0f;

        foreach (float item in probs) {
            total += item;
        }

        float randomPoint = Random.value * total;

        for (int i = 0; i < probs.Length; i++) {
            if (randomPoint < probs[i]) {
                return i;
            } else {
                randomPoint -= probs[i];
            }
        }
        return 0;
    }

    public enum ItemsTypes : byte {
        Potion,
        Shield,
        Gold,
        Barrel
    }

    [System.Serializable]
    public struct ItemsProbs {
        
        public float potion;
        public float shield;
        public float gold;
        public float barrel;
    }

    public ItemsTypes RandomItemType (bool onlySupport = false, bool notBarrel = false) {
        int id = 0;
        if (GameController.inst.gameMode == GameController.GameMode.Normal) {
            id = RandomId (normal.itemsProbs, onlySupport, notBarrel);

        } else {
            if (GameController.inst.gameMode == GameController.GameMode.Timer) {
                id = RandomId (timer.itemsProbs, onlySupport, notBarrel);
            } else {
                id = RandomId (turns.itemsProbs, onlySupport, notBarrel);
            }
        }
        return (ItemsTypes) id;
    }

    /// <summary>
    /// onlySupport removes gold and barrel, leaving only potion and shield; notBarrel removes only
    /// barrel.
    /// </summary>
    int RandomId (ItemsProbs data, bool onlySupport, bool notBarrel) {
        if (notBarrel || onlySupport) {
            data.barrel = 0;
        }
        if (onlySupport) {
            data.gold = 0;
        }
        float[] probs = new float[] {
            data.potion,
            data.shield,
            data.gold,
            data.barrel
        };
        return RandomId (probs);
    }

    //Enemies

    public enum EnemiesTypes : byte {
        Normal,
        Trap
    }

    [System.Serializable]
    public struct MeleeEnemiesProbs {
        public float normal;
        public float trap;
    }

    public EnemiesTypes RandomMeleeEnemyType () {
        int id = 0;
        if (GameController.inst.gameMode == GameController.GameMode.Normal) {
            id = RandomId (normal.meEnemyProbs);
        } else {
            if (GameController.inst.gameMode == GameController.GameMode.Timer) {
                id = RandomId (timer.meEnemyProbs);
            } else {
                id = RandomId (turns.meEnemyProbs);
            }
        }
        return (EnemiesTypes) id;
    }

    int RandomId (MeleeEnemiesProbs data) {
        // Index 0 is normal and 1 is trap, matching EnemiesTypes.
        float[] probs = new float[] {
            data.normal,
            data.trap,
        };
        return RandomId (probs);
    }

}
