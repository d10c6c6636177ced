/*
 * Makes a sprite pulse by repeatedly fading its alpha down and snapping it back to full. The fade
 * runs every frame once blinking has started, which happens at startup when onStart is set.
 */
using UnityEngine;

public class FadeBlinker : MonoBehaviour {

	public float blinkInterval = 0.3f;
	public bool onStart = true;

	bool blink = false;
	tk2dBaseSprite sprite;

	float glowAlpha = 255;
	float glowAlphaDelta;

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
		if (blink) {
			glowAlphaDelta += Time.deltaTime;
			// The alpha drops by at most one step of 10 per frame, and only after more than 0.02 s
			// has passed. The drawn values run 245, 235 … 95, which is 16 steps, or about 0.32 s
			// per cycle at high frame rates.
			if (glowAlphaDelta > 0.02f) {
				glowAlphaDelta = 0;
				glowAlpha -= 10;
				sprite.color = new Color (1, 1, 1, glowAlpha / 255);
				// The value 95 is drawn before the reset, and the next step draws 245, so full
				// opacity is only shown before the first step.
				if (glowAlpha < 100f) {
					glowAlpha = 255;
				}
			}
		}
	}

}
