/*
 * A pooled floating score label: Awake caches the child Text, callers set its color and signed
 * number, then MoveTo flies it toward a target transform while shrinking it to zero over
 * DEF_BLOCKING_TIME. The two curves shape the motion and the scale. When the flight ends, it
 * returns itself to the map's pool and deactivates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Color, text, position are set at runtime.
/// </summary>
public class PopupPoints : Tile
{
    private Text text;                                                                              // The text of the points that this popup represents

    public AnimationCurve curve;
    public AnimationCurve scaleCurve;

    protected override void Awake()
    {
        text = transform.Find("Text").GetComponent<Text>();
        rectTrans = GetComponent<RectTransform>();
    }

    public void SetColor(Color color)
    {
        text.color = color;
    }
	
    public void SetNumber(int number)
    {
        // Zero and positive values get an explicit plus sign, so 5 shows "+5"; negatives already
        // carry their minus sign.
        if(number >= 0)
            text.text = "+" + number;
        else
            text.text = number.ToString();
    }
	
    public void MoveTo(Transform trans)
    {
        StartCoroutine(MovingTo(trans));
    }

    IEnumerator MovingTo(Transform targetTrans)
    {
        var startPos = transform.position;
        var startScale = transform.localScale;
        var targetScale = Vector3.zero;

        float targetTime = DEF_BLOCKING_TIME;
        for (float time = 0; time < targetTime ; time += Time.deltaTime)
        {
            // Normal runs from 0 toward 1 as elapsed time approaches DEF_BLOCKING_TIME.
            var normal = time / targetTime;
            // The target's position is read every frame, so a moving target is followed.
            transform.position = Vector3.Lerp(startPos, targetTrans.position, curve.Evaluate(normal));
            transform.localScale = Vector3.Lerp(startScale, targetScale, scaleCurve.Evaluate(normal));
            yield return null;
        }
        // The loop exits before normal reaches 1, so the final pose is set exactly here.
        transform.localScale = targetScale;
        transform.position = targetTrans.position;

        AddToPool();
    }

    /// <summary>
    /// This empty override keeps the base Start from running.
    /// </summary>
    protected override void Start()
    {

    }

    public override void OnCreate()
    {
        // The flight leaves the scale at zero, so reuse from the pool restores a visible size.
        transform.localScale = Vector3.one * 1.97f;
    }

    public override void AddToPool()
    {
        Map.inst.pool.AddToPool(this);
        gameObject.SetActive(false);
    }
}
