using UnityEngine;

public class TutorialPanel : MonoBehaviour {
	public RectTransform pointer;

	public void SetPos (Vector2 pos) {
		// z is kept so the panel stays in the canvas plane.
		transform.position = new Vector3 (pos.x, pos.y, transform.position.z);
	}

	public void PlacePointerAtTopLeft () {
		PlacePointer (-1, true);
	}
	public void PlacePointerAtTopCenter () {
		PlacePointer (0, true);
	}
	public void PlacePointerAtTopRight () {
		PlacePointer (1, true);
	}
	public void PlacePointerAtBottomLeft () {
		PlacePointer (-1, false);
	}
	public void PlacePointerAtBottomCenter () {
		PlacePointer (0, false);
	}
	public void PlacePointerAtBottomRight () {
		PlacePointer (1, false);
	}

	/// <summary>
	/// part -1, 0 or 1 puts the pointer a third of the panel's width left of the middle, in the
	/// middle or right of it, on the top or bottom edge; at the bottom it is turned over so it
	/// still faces the card.
	/// </summary>
	void PlacePointer (int part, bool top) {
		Rect rect = GetComponent<RectTransform> ().rect;

		pointer.anchoredPosition = new Vector2 (part * rect.width / 3, (top ? 1 : -1) * rect.height / 2);
		pointer.localRotation = Quaternion.Euler (0, 0, top ? 0 : 180);
	}
}
