/*
 * Short-lived effect tile that returns itself to the pool and deactivates two seconds after every
 * enable, including the reactivation that Pool performs on reuse.
 */
using System.Collections;
using UnityEngine;

public class Puff : Tile {
    protected override void Awake () {
        rectTrans = GetComponent<RectTransform> ();
    }

    protected override void Start () {}

    public override void OnCreate () {}

    void OnEnable () {
        StartCoroutine (WaitAndAddToPool ());
    }

    IEnumerator WaitAndAddToPool () {
        yield return new WaitForSeconds (2f);
        AddToPool ();
    }

    public override void AddToPool () {
        Map.inst.pool.AddToPool (this);
        gameObject.SetActive (false);
    }
}
