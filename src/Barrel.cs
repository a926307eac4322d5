using UnityEngine;

public class Barrel : Item
{

    /// <summary>
    /// The hero stays where he is: the barrel bursts and a card of its level takes its cell.
    /// </summary>
    public override void Compare(int tileId, Hero hero)
    {
        base.Compare(tileId, hero);

        Sounds.inst.PlayBarrelDestroy();

        BarrelExplosion expl = Map.inst.pool.GiveBarrelExpl();
        expl.rectTrans.SetParent(Map.inst.canvasTrans);
        expl.transform.position = transform.position;
        expl.gameObject.SetActive(true);

        // Pools this barrel, so it comes after the explosion has taken its position.
        Map.inst.OpenBarrel(tileId);
        Map.inst.BlockInputForTime(DEF_BLOCKING_TIME);

        GameController.inst.DoneTurn(true);
    }
}
