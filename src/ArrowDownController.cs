/*
 * Moves the sprite up by four of its own heights over two seconds at a constant speed, then jumps
 * back and repeats forever, even when time scale is zero.
 */
using UnityEngine;

public class ArrowDownController : MonoBehaviour {

	private float spriteHeight;
	private float moveTime = 2f;

	// Use this for initialization
	void Start () {
		tk2dSprite tk2dSpr = GetComponent<tk2dSprite>();
		// Height is read once, so a sprite 20 units tall always travels 80 units per loop.
		spriteHeight = tk2dSpr.GetBounds().size.y;

		Move();
	}

	public void Move() {
		iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + spriteHeight * 4f,
		                                      "time", moveTime,
		                                      "islocal", true,
		                                      "looptype", iTween.LoopType.loop,
		                                      "easetype", iTween.EaseType.linear,
		                                      "ignoretimescale", true,
		                                      "space", Space.Self));
	}
}
