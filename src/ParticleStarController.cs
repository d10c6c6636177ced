/*
 * Drives a pooled star particle that drifts in a random direction while fading, then removes
 * itself. OnSpawned resets its alpha, speed and direction each time the item is reused from the
 * pool. Update moves the star every frame and lowers its alpha in steps until it goes below zero.
 */
using System;
using UnityEngine;

public class ParticleStarController : PoolableItemController {

	float alpha;
	tk2dBaseSprite sprite;
	float rotateAngle;
	float speed;
	Vector3 direction;
	float alphaDelta;
	bool live;

	void Awake() {
		base.Awake ();
		// Sets the name of the pool this item belongs to.
		PoolName = SpawnParams.INGAME_MENU_POOL_NAME;
		sprite = GetComponent<tk2dBaseSprite> ();
    }

	public void OnSpawned() {
		alpha = 255;
		live = true;
		// The integer Random.Range excludes the upper bound, so the angle is 5 to 14 degrees, with
		// a random sign.
		rotateAngle = UnityEngine.Random.Range(5, 15);
		rotateAngle = GameUtils.RandBool () ? rotateAngle : -rotateAngle;
		speed = UnityEngine.Random.Range(100, 200);
		// Vector3.down is rotated by a random angle about the z axis, giving a direction in the XY
		// plane.
		direction = Quaternion.AngleAxis(UnityEngine.Random.Range(-180, 180), Vector3.forward) * Vector3.down;
	}

	void Update() {
		if (live) {
			transform.Translate (direction * speed * Time.deltaTime, Space.World);
			alphaDelta += Time.deltaTime;
			// Every 0.05 s the alpha drops by 20: 255, 235 … 15, then −5. The star is visible for
			// 13 steps, about 0.65 s.
			if (alphaDelta > 0.05f) {
				alphaDelta = 0;
				alpha -= 20;
				// The value below zero is never applied to the color. It only marks the star as
				// finished and hands it to DestroyItem.
				if (alpha >= 0) {
					sprite.color = new Color (1, 1, 1, alpha / 255);
				}
				else {
					live = false;
					DestroyItem();
				}
			}
		}
	}

}
