/*
 * Makes a sprite blink by toggling its renderer on and off at a fixed interval. Blinking starts on
 * the first frame when onStart is set.
 */
using UnityEngine;

public class Blinker : MonoBehaviour {

	public float blinkInterval = 0.3f;
	public bool onStart = true;

	bool blink = false;
	tk2dBaseSprite sprite;
	float delta;

	void Start() {
		sprite = gameObject.GetComponent<tk2dBaseSprite>();
		if (onStart) {
			StartBlinking ();
		}
	}
	
	void StartBlinking() {
		blink = true;
	}

	void Update() {
		// The timer runs even before blinking starts, so the first toggle can come on the very
		// first frame that blink is true.
		delta += Time.deltaTime;

		if (blink) {
			// The timer is reset to zero, not reduced by the interval, so any extra time is
			// dropped. With 0.3 the sprite is shown for about 0.3 s and hidden for about 0.3 s.
			if (delta > blinkInterval) {
				delta = 0;
				sprite.renderer.enabled = ! sprite.renderer.enabled;
			}
		}
	}

}
