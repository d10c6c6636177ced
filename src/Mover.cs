/*
 * Moves a sprite sideways by half its width in a repeating tween that starts at once. The looping
 * tween snaps back to the start each cycle and eases out toward the end.
 */
using UnityEngine;

public class Mover : MonoBehaviour {

	float spriteWidth;
	public bool toRight = true;
	public float moveTime = 1;

	void Start() {
		tk2dSprite sprite = GetComponent<tk2dSprite> ();
		// The width is read once, so later changes in size do not change the travel distance.
		spriteWidth = sprite.GetBounds ().size.x;
		Move ();
	}

	public void Move() {
		// The offset is ±half the width. A 100-unit sprite with toRight set moves from x to x+50
		// over moveTime, then restarts at x. The tween also runs when the time scale is zero.
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", transform.localPosition.x + (toRight ? spriteWidth / 2 : -spriteWidth / 2),
			"time", moveTime,
			"islocal", true,
			"looptype", iTween.LoopType.loop,
			"easetype", iTween.EaseType.easeOutCirc,
			"ignoretimescale", true,
			"space", Space.Self)
		);
	}

}
