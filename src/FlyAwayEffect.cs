/*
 * Makes a sprite rise and fade out, then destroys its object. Start either runs the effect at once
 * or hides the sprite and waits for delay seconds. After the wait, the effect only plays if the
 * game is still in its play state; otherwise the object is destroyed right away. An iTween move
 * and a HOTween color fade of equal length run together, and the move's completion callback
 * removes the object.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class FlyAwayEffect : MonoBehaviour {

	protected Color transparentColor = new Color(1f,1f,1f,0f);
	float spriteHeight;
	tk2dSprite sprite;
	public float delay = 0;
	public float flyAwayTime = 1;

	void Start() {
		sprite = GetComponent<tk2dSprite> ();
		// The height is read once at start and sets how far the sprite travels.
		spriteHeight = sprite.GetBounds ().size.y;
		if (delay > 0) {
			sprite.renderer.enabled = false;
			StartCoroutine(FlyAwayTimer());
		}
		else {
			FlyAway();
		}
	}

	IEnumerator FlyAwayTimer() {
		yield return new WaitForSeconds(delay);

		// If the state changed during the delay, for example to a pause or a menu, the sprite is
		// removed without ever being shown.
		if (GameState.CURRENT_STATE == GameState.State.GAME_STATE_PLAY) {
			sprite.renderer.enabled = true;
			FlyAway();
		}
		else {
			FlyAwayDone();
		}
	}

	void FlyAway() {
		// The target is four sprite heights above the current local position. A sprite 20 units
		// tall rises 80 units.
		iTween.MoveTo(gameObject, iTween.Hash(
			"y", transform.localPosition.y + (spriteHeight) * 4,
			"time", flyAwayTime,
			"islocal", true,
			"easetype", iTween.EaseType.linear,
			"ignoretimescale", true,
			"oncomplete", "FlyAwayDone",
			"space", Space.Self)
		);
		FadeOut ();
	}

	public void FadeOut() {
		TweenParms parms = new TweenParms();
		parms.Prop("color", transparentColor);
		parms.Ease(EaseType.Linear);
		// The fade targets the sprite's color property and lasts as long as the move, so it
		// reaches full transparency just as FlyAwayDone runs.
		HOTween.To(sprite, flyAwayTime, parms);
	}

	public void FlyAwayDone() {
		Destroy (gameObject);
	}

}
