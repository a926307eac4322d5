/*
 * A Tile that skips the base Awake, Start and OnCreate work and caches only its RectTransform and
 * Canvas; pooling hands it to the map's pool.
 */
using UnityEngine;

public class Reverse : Tile
{

    Canvas canvas;

    protected override void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        canvas = GetComponent<Canvas>();
    }

    protected override void Start()
    {

    }

    public override void OnCreate()
    {

    }

    // Установка порядка отрисовки для сортировки отображения
    public void SetRendOrder(int order)
    {
        // Higher values draw above lower ones.
        canvas.sortingOrder = order;
    }

    public override void AddToPool()
    {
        rectTrans.SetParent(null);
        Map.inst.pool.AddToPool(this);
        gameObject.SetActive(false);
    }
}
