using UnityEngine;

/// <summary> Edges - thats the smaller part of Dots&Edges </summary>
public class Edge : Tile
{
	private Canvas canvas;

	//Start and Awake both are specific to Edges, so we need to "override" their default behaviors
	/// <summary> Fetch any nessessary data about objects connected to the edges </summary>
	protected override void Awake()
	{
		// Replaces Tile's Awake. AddToPool depends on rectTrans being set here.
		rectTrans = GetComponent<RectTransform>();
		canvas = GetComponent<Canvas>();
	}

	/// <summary> Needs a stubbed version because of default behavior </summary>
	protected override void Start()
	{

	}

	/// <summary> Edges need no setup on creation </summary>
	public override void OnCreate()
	{
	}

	/// <summary> Sets the rendering order of the top edge on top of the bottom edge </summary>
	public void SetRendOrder( int order )
	{
		// Needs a Canvas on the edge itself; without one, canvas is null here.
		canvas.sortingOrder = order;
	}

	/// <summary> Detaches the edge, returns it to the pool and hides it </summary>
	public override void AddToPool()
	{
		// Detached from the board before pooling, and hidden only after the pool has taken it.
		rectTrans.SetParent( null );
		Map.inst.pool.AddToPool( this );
		gameObject.SetActive( false );
	}
}
