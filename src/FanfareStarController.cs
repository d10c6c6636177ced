/*
 * Fades a star sprite out frame by frame and destroys it once one real-time second has passed.
 */
using UnityEngine;

public class FanfareStarController : MonoBehaviour {
	private float liveTime = 0f;
	private float lastTime;
	private tk2dSprite sprite;
	private float alpha = 255f;

  void Start() {
		lastTime = Time.realtimeSinceStartup;
		sprite = GetComponent<tk2dSprite>();
	}

	void Update() {
		// Real time is used so the lifetime ignores Time.timeScale.
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		liveTime += deltaTime;
		alpha -= 5f;
		sprite.color = new Color( 1f, 1f, 1f, alpha / 255f);
		if (liveTime > 1f) {
			Destroy(gameObject);
		}
	}
}
