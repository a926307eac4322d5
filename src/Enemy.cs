/*
 * Makes an enemy, after the shared character comparison, also ask the map for a puff at the
 * compared tile.
 */
using UnityEngine;

public class Enemy : Character
{

    protected void MakePuff(int tileId)
    {
        Map.inst.MakePuff(tileId);
    }

    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);
        MakePuff(tileId);
    }
}
