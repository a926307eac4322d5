/*
 * Animates a card tile on a UI board: sliding to a position, flipping face-up or face-down, an
 * idle wobble, a tap shake, and a grow-then-shrink before the hero moves onto it. Each motion is a
 * coroutine that sets an _isRunning flag, and StartLightRotate and StartShake check those flags so
 * neither idle effect starts during a motion. Setting rotate before MoveToPos makes the slide
 * attach a pooled reverse and edge and flip the card as it nears its target. AddToPool cancels
 * everything and returns the pooled pieces.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tile : MonoBehaviour {
	/// <summary>
	/// Packs a target position and a delay into one value, because a coroutine started by name
	/// takes only one argument.
	/// </summary>
	private struct Vector2time{
		public Vector2 v2;
		public float time;
		public Vector2time(Vector2 v2, float time){
			this.v2 = v2;
			this.time = time;
		}
	}
	/// <summary>
	/// Delay and tile id for MoveHeroAfter, packed into one argument for the same reason.
	/// </summary>
	public struct TimeId{
		public float time;
		public int id;
		public TimeId(float time, int id){
			this.time = time;
			this.id = id;
		}
	}
	
	[HideInInspector]
	public RectTransform rectTrans;
	[HideInInspector]
	public Image card;

	/// <summary>
	/// Captured in Start; the grow-and-shrink animation scales relative to it and restores it at
	/// the end.
	/// </summary>
	Vector3 defScale;

	/// <summary>
	/// Sentinel: shakeStartPos equal to farPos means no shake is in progress, so nothing needs
	/// restoring.
	/// </summary>
	Vector3 farPos = new Vector3 (10000, 10000, 10000);
	Vector3 shakeStartPos = new Vector3 (10000, 10000, 10000);

	/// <summary>
	/// Pooled back face and border held during a flip; they go back to the pool when the flip ends
	/// or the tile is pooled.
	/// </summary>
	Reverse reverse;
	Edge edge;

	/// <summary>
	/// When true, the next slide in I_MoveToPos flips the card face-up; every path that starts the
	/// flip clears it first, so it happens once.
	/// </summary>
	[HideInInspector]
	public bool rotate;

	// Blocking time
	protected const float DEF_BLOCKING_TIME = 0.75f;

	// Coroutines is running
	protected bool rotate_isRunning;
	/// <summary>
	/// Each flag is set at the start of its coroutine and cleared at its end. A coroutine stopped
	/// midway leaves its flag set until AllCoroutineAreNotRunning clears it.
	/// </summary>
	protected bool i_RotateBack_isRunning;
	protected bool i_MoveToPosAfterTime_isRunning;
	protected bool i_AnimateAndMoveOnIt_isRunning;
	protected bool i_MoveToPos_isRunning;

	virtual protected void Awake(){
		rectTrans = GetComponent<RectTransform> ();
		// Expects a child named Card with an Image; Find returns null otherwise, and the
		// GetComponent call would then throw.
		card = transform.Find ("Card").GetComponent<Image> ();
	}

	virtual protected void Start(){
		defScale = transform.localScale;
	}

	virtual public void OnCreate(){
		// Arms the flip, so the card turns face-up during its first slide onto the board.
		rotate = true;
		Sounds.inst.PlayCardSpawn();
	}

	void PrepareForRotate(){
		Debug.Log ("PrepareForRotate");
		// The card starts with its back towards the viewer at 180 degrees about Y; Rotate turns it
		// from -180 to 0, which starts from the same orientation.
		rectTrans.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));

		// A reverse already held is reused, but an edge is taken from the pool on every call.
		if (!reverse)
			reverse = Map.inst.pool.GiveReverse ();

		reverse.rectTrans.SetParent (rectTrans);
		reverse.rectTrans.transform.localPosition = new Vector2 (0, 0);

		// set card border
		edge = Map.inst.pool.GiveEdge ();
		edge.rectTrans.SetParent (rectTrans);
		edge.rectTrans.transform.localPosition = new Vector2 (0, 0);
	}

	void StartRotate(){
		// Cancels the wobble and any shake first, so they don't overwrite the rotation or position
		// the flip relies on.
		StopLightRotateAndShake ();

		// Restarting by name means a second call starts the flip over instead of running two flips
		// at once.
		StopCoroutine ("Rotate");
		StartCoroutine ("Rotate");
	}

	IEnumerator Rotate(){
		rotate_isRunning = true;
		rotate = false;

		float targetTime = DEF_BLOCKING_TIME;
		float startRotation = -180;
		
		// Runs for DEF_BLOCKING_TIME (0.75 s). At 0.375 s normal reaches 0.5 and the angle is
		// Lerp(-180, 0, 0.5) = -90, edge-on; the reverse is dropped then, but only while both
		// pieces are held.
		for (float i = 0; i < targetTime; i += Time.deltaTime) {
			float normal = i / targetTime;

			if (normal >= 0.5f && reverse != null && edge != null){
				reverse.AddToPool();
				reverse = null;
			}
			rectTrans.rotation = Quaternion.Euler (new Vector3 (0, Mathf.Lerp (startRotation, 0, normal), 0));
			
			yield return null;
		}
		// Snaps to exactly 0, because the loop exits with normal just below 1.
		rectTrans.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		if (reverse != null){
			reverse.AddToPool();
			reverse = null;
		}
		if (edge != null) {
			edge.AddToPool ();
			edge = null;
		}
		OnRotateEnd ();

		rotate_isRunning = false;
	}
	virtual protected void OnRotateEnd(){}

	public void RotateBack(){
		rotate = false;
		StopLightRotateAndShake ();
		StopCoroutine ("Rotate");
		// Started from an IEnumerator rather than by name, so stopping it by name has no effect;
		// StopAllCoroutines in AddToPool does stop it.
		StartCoroutine (I_RotateBack());
	}
	IEnumerator I_RotateBack(){
		i_RotateBack_isRunning = true;

		rectTrans.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		rotate = false;

		float targetTime = DEF_BLOCKING_TIME;
		float startRotation = 0;

		// These locals shadow the fields: pieces attached here belong only to this flip and are
		// pooled at its end, while pieces held in the fields only get their render order changed.
		Reverse reverse = null;
		Edge edge = null;

		// set reverse
		if (this.reverse) {
			this.reverse.SetRendOrder (1002);
		}
		if (this.edge) {
			this.edge.SetRendOrder (1003);
		}
		
		// The edge is attached at once, with the tile's rotation copied before parenting so that
		// it faces the same way.
		edge = Map.inst.pool.GiveEdge ();
		edge.SetRendOrder (1003);
		edge.rectTrans.localRotation = rectTrans.localRotation;
		edge.rectTrans.SetParent (rectTrans);
		edge.rectTrans.transform.localPosition = new Vector2 (0, 0);
		
		for (float i = 0; i < targetTime; i += Time.deltaTime) {
			float normal = i / targetTime;
			
			// Past the halfway point the reverse is taken from the pool once, and kept until the end.
			if (normal >= 0.5f && reverse == null) {
				reverse = Map.inst.pool.GiveReverse ();
				reverse.SetRendOrder (1002);
				reverse.rectTrans.localRotation = rectTrans.localRotation;
				reverse.rectTrans.SetParent (rectTrans);
				reverse.rectTrans.transform.localPosition = new Vector2 (0, 0);
			}

			// Turns from 0 to 180 degrees over 0.75 s; the reverse taken at the midpoint is
			// visible for the second half.
			rectTrans.rotation = Quaternion.Euler (new Vector3 (0, Mathf.Lerp (startRotation, 180, normal), 0));
			
			yield return null;
		}
		rectTrans.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
		if (reverse != null) {
			reverse.AddToPool ();
			reverse = null;
		}
		if (edge != null) {
			edge.AddToPool ();
			edge = null;
		}

		i_RotateBack_isRunning = false;
	}

	/// <summary>
	/// Clears the running flags before stopping coroutines, because stopped coroutines never reach
	/// their own reset lines and would otherwise block StartLightRotate and StartShake. A stopped
	/// shake and the reverse and edge of an unfinished flip are let go too.
	/// </summary>
	virtual public void AddToPool(){
		AllCoroutineAreNotRunning ();
		StopAllCoroutines ();
		shakeStartPos = farPos;
		CheckReverse ();
	}
	void AllCoroutineAreNotRunning(){
		rotate_isRunning = false;
		i_RotateBack_isRunning = false;
		i_MoveToPosAfterTime_isRunning = false;
		i_AnimateAndMoveOnIt_isRunning = false;
		i_MoveToPos_isRunning = false;
	}
	/// <summary>
	/// Null-guarded and clears the fields, so a second call does not return the same piece to the
	/// pool again.
	/// </summary>
	protected void CheckReverse(){
		if (reverse != null) {
			reverse.AddToPool ();
			reverse = null;
		}
		if (edge != null) {
			edge.AddToPool ();
			edge = null;
		}
	}

	virtual public void SetPositionOutSideOfView(){
		rectTrans.anchoredPosition = new Vector2 (-150, -150);
	}
	/// <summary>
	/// The base only plays the tap sound.
	/// </summary>
	virtual public void Compare(int tileId, Hero hero){
		Sounds.inst.PlayCardTap();
	}
	virtual public void UpdateUI(){}

	/// <summary>
	/// Restarting by name cancels a pending delayed move, so only the target from the last call is
	/// used.
	/// </summary>
	virtual public void MoveToPosAfterTime(Vector2 anchPos, float time = 0.1f){
		StopCoroutine ("I_MoveToPosAfterTime");
		StartCoroutine ("I_MoveToPosAfterTime", new Vector2time (anchPos, time));
	}
	IEnumerator I_MoveToPosAfterTime(Vector2time v2time){
		i_MoveToPosAfterTime_isRunning = true;

		yield return new WaitForSeconds (v2time.time);
		// Hands off to MoveToPos; this flag clears as soon as the slide starts, not when it ends.
		MoveToPos (v2time.v2);

		i_MoveToPosAfterTime_isRunning = false;
	}

	virtual public void MoveToPos(Vector2 anchPos){
		StopCoroutine ("I_MoveToPos");
		StartCoroutine ("I_MoveToPos", anchPos);
	}

	public bool I_MoveToPos_isRunning(){ return i_MoveToPos_isRunning; }
	IEnumerator I_MoveToPos(Vector2 anchPos){
		i_MoveToPos_isRunning = true;

		Vector2 startPos = rectTrans.anchoredPosition;
		
		// Attaches the back face and edge before the first frame, so the card travels face-down.
		if (rotate)
			PrepareForRotate ();

		// i grows by 3 × deltaTime, so the slide lasts about a third of a second; at 60 fps that
		// is 0.05 per frame, about 20 frames.
		for (float i = 0; i < 1; i += 3f * Time.deltaTime) {

			// The flip starts once the tile is within 250 units of the target and then runs
			// alongside the rest of the slide.
			if (rotate && Vector2.Distance (rectTrans.anchoredPosition, anchPos) < 250) {
				rotate = false;
				StartRotate();
			}
			rectTrans.anchoredPosition = Vector2.Lerp(startPos, anchPos, i);

			yield return null;
		}
		// Catches a long slide whose last loop frame is still outside 250 units: from 6000 units
		// away, i = 0.95 leaves the tile 300 units short, so the flip starts here.
		if (rotate) {
			rotate = false;
			StartRotate();
		}
		rectTrans.anchoredPosition = anchPos;

		i_MoveToPos_isRunning = false;
	}

	virtual public void DoneTurn(){}

	virtual protected void MoveHeroAfter(TimeId timeId){
		StopCoroutine ("I_MoveHeroAfter");
		StartCoroutine ("I_MoveHeroAfter", timeId);
	}
	/// <summary>
	/// Reuses the i_MoveToPosAfterTime flag, so idle effects stay off during the wait.
	/// </summary>
	IEnumerator I_MoveHeroAfter(TimeId timeId){
		i_MoveToPosAfterTime_isRunning = true;

		// Input is held for the delay plus 0.75 s; a 0.3 s delay blocks input for 1.05 s.
		Map.inst.BlockInputForTime (timeId.time + DEF_BLOCKING_TIME);
		
		yield return new WaitForSeconds (timeId.time);
		AnimateAndMoveHeroOnIt (timeId.id);

		i_MoveToPosAfterTime_isRunning = false;
	}

	virtual public void AnimateAndMoveHeroOnIt(int tileId){
		StartCoroutine (I_AnimateAndMoveOnIt (tileId));
	}
	IEnumerator I_AnimateAndMoveOnIt(int tileId){
		i_AnimateAndMoveOnIt_isRunning = true;

		// Grows to 1.1× over 0.2 s (i steps by 5 × deltaTime), then shrinks to 0.2× over 0.25 s.
		Vector3 topScale = defScale * 1.1f;

		for (float i = 0; i < 1; i += Time.deltaTime * 5) {
			transform.localScale = Vector3.Lerp(defScale, topScale, i);

			yield return null;
		}
		Vector3 botScale = defScale * 0.2f;

		for (float i = 0; i < 1; i += Time.deltaTime * 4) {
			transform.localScale = Vector3.Lerp(topScale, botScale, i);

			yield return null;
		}
		// The scale is restored before MoveHeroOnThisTile is called.
		transform.localScale = defScale;

		Map.inst.input.MoveHeroOnThisTile (tileId);

		i_AnimateAndMoveOnIt_isRunning = false;
	}

	public void StartLightRotate(){
		// Skipped while any motion flag is set; restarting by name keeps repeated calls from
		// stacking wobbles.
		if (!AnyCoroutine_isRunning ()) {
			StopCoroutine ("LightRotate");
			StartCoroutine ("LightRotate");
		}
	}

	bool AnyCoroutine_isRunning(){
		if (rotate_isRunning || i_AnimateAndMoveOnIt_isRunning || i_MoveToPosAfterTime_isRunning || i_MoveToPos_isRunning || i_RotateBack_isRunning)
			return true;
		return false;
	}

	void StopLightRotateAndShake(){
		StopCoroutine ("Shake");
		StopCoroutine ("LightRotate");
		// A shake stopped midway puts the tile back on its centre and marks "no shake in progress".
		if (shakeStartPos != farPos) {
			transform.position = shakeStartPos;
			shakeStartPos = farPos;
		}
	}

	/// <summary>
	/// Wobbles about Y: from 0 to -15 degrees over 0.375 s, from -15 to 15 over 0.75 s, then back
	/// to 0 over 0.375 s, 1.5 s in all. It sets no running flag.
	/// </summary>
	IEnumerator LightRotate(){
		float timeOne = DEF_BLOCKING_TIME;

		float timeHalf = timeOne / 2;
		float targetRot = 15;
		
		for (float i = 0; i < timeHalf; i += Time.deltaTime) {
			float normal = i / timeHalf;
			rectTrans.rotation = Quaternion.Euler (new Vector3 (0, Mathf.Lerp (0, -targetRot, normal), 0));
			
			yield return null;
		}

		for (float i = 0; i < timeOne; i += Time.deltaTime) {
			float normal = i / timeOne;
			rectTrans.rotation = Quaternion.Euler (new Vector3 (0, Mathf.Lerp (-targetRot, targetRot, normal), 0));
			
			yield return null;
		}

		for (float i = 0; i < timeHalf; i += Time.deltaTime) {
			float normal = i / timeHalf;
			rectTrans.rotation = Quaternion.Euler (new Vector3 (0, Mathf.Lerp (targetRot, 0, normal), 0));
			
			yield return null;
		}

		rectTrans.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
	}

	public void StartShake(){
		// if no one from other list of coroutine when active
		if (!AnyCoroutine_isRunning ()) {
			Sounds.inst.PlayCardTap();

			// If a shake was interrupted, the tile goes back to its recorded centre before the new
			// shake records its own centre, so repeated taps don't make it drift.
			StopCoroutine ("Shake");

			if (shakeStartPos != farPos)
				transform.position = shakeStartPos;
			
			StartCoroutine ("Shake");
		}
	}

	/// <summary>
	/// Moves 0.9 world units left over 0.075 s, across to 0.9 right over 0.15 s, and back over
	/// 0.075 s, 0.3 s in all.
	/// </summary>
	IEnumerator Shake(){
		float timeOne = 0.15f;
		float timeHalf = timeOne / 2f;
		
		shakeStartPos = transform.position;
		float range = 0.9f;
		Vector3 leftTarget = shakeStartPos + new Vector3 (-range, 0, 0);
		Vector3 rightTarget = shakeStartPos + new Vector3 (range, 0, 0);
		
		for (float i = 0; i < timeHalf; i += Time.deltaTime) {
			float normal = i / timeHalf;
			rectTrans.position = Vector3.Lerp (shakeStartPos, leftTarget, normal);
			
			yield return null;
		}
		
		for (float i = 0; i < timeOne; i += Time.deltaTime) {
			float normal = i / timeOne;
			rectTrans.position = Vector3.Lerp (leftTarget, rightTarget, normal);
			
			yield return null;
		}
		
		for (float i = 0; i < timeHalf; i += Time.deltaTime) {
			float normal = i / timeHalf;
			rectTrans.position = Vector3.Lerp (rightTarget, shakeStartPos, normal);
			
			yield return null;
		}
		
		rectTrans.position = shakeStartPos;
		// Resets to the sentinel, so a later stop finds nothing to restore.
		shakeStartPos = farPos;
	}
	
	virtual public void PrepareForTutorial(){
		Canvas c;
		// Reuses an existing Canvas or adds one; overrideSorting makes the tile use its own
		// sortingOrder instead of its parent canvas's order.
		if (!GetComponent<Canvas> ())
			c = gameObject.AddComponent<Canvas> ();
		else
			c = GetComponent<Canvas>();
		
		c.overrideSorting = true;

		c.sortingOrder = 1110;
	}
	virtual public void AfterTutorial(){
		// Requires PrepareForTutorial to have run first; without a Canvas this GetComponent
		// returns null.
		GetComponent<Canvas> ().sortingOrder = 1;
	}
}
