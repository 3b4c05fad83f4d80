/*
 * Moves this object's world position to follow another object, optionally adding an offset and the
 * width of a sprite text. Refresh does the work and runs on re-enable, but only after Start has
 * run. z is always kept.
 */
using UnityEngine;

public class UIRelativePosition : MonoBehaviour {
	public enum RelativeType {
		Sync,
		SpriteText,
	}

	public enum AnchorType {
		Position,
		Width,
	}

	public RelativeType type;
	public AnchorType anchor;
	public GameObject relativeObjectt;
	public Vector2 relativePosition = Vector2.zero;
	bool isInitialize;

	/// <summary>
	/// The first OnEnable comes before Start, so the first enable does not refresh; only later
	/// re-enables do.
	/// </summary>
	void Start() {
		isInitialize = true;

	}

	public void OnEnable() {
		if(isInitialize) {
			Refresh();
		}
	}

	public void OnDisable() {

	}

	public void Refresh() {
		Vector2 relativePos = relativeObjectt.transform.position;
		Vector3 moveTo = transform.position;
		// Sync copies x and y exactly and ignores relativePosition and anchor.
		if(type == RelativeType.Sync) {
			moveTo.x = relativePos.x;
			moveTo.y = relativePos.y;
		} else if(type == RelativeType.SpriteText) {
			// The target must carry a SpriteText. A target at (2,3) with offset (1,0) and
			// TotalWidth 4 gives (7,3) with the Width anchor and (3,3) with Position.
			SpriteText target = relativeObjectt.GetComponent<SpriteText>();
			moveTo.x = relativePos.x + relativePosition.x;
			moveTo.y = relativePos.y + relativePosition.y;
			if(anchor == AnchorType.Width) {
				moveTo.x += target.TotalWidth;
			}
		}

		transform.position = moveTo;
	}

}
