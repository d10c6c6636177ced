/*
 * Pooled smoke puff that drifts at a random speed in a random direction and fades out, then
 * returns itself to the pool once it is fully transparent.
 */
using UnityEngine;

public class ExplosionSmokeController : PoolableItemController {

	private float alpha;

	private tk2dBaseSprite sprite;
	private float speed;
	private Vector3 direction;

	private float alphaDelta;
	private bool live;

	void Awake() {
		base.Awake ();

		PoolName = SpawnParams.EXPLOSION_POOL_NAME;
		itemStatic = true;

		sprite = GetComponent<tk2dBaseSprite> ();
	}

	public void OnSpawned () {
		alpha = 255;
		live = true;

		speed = Random.Range(30, 80);
		direction = (Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.forward)) * Vector3.down;
	}

	void Update() {
		if (!live) {
			return;
		}

		transform.Translate (direction * speed * Time.deltaTime, Space.World);

		alphaDelta += Time.deltaTime;

		// This allows at most one fade step per frame. Starting from 255 in steps of 5, about 52
		// steps of 0.02 seconds or more pass before alpha drops below zero.
		if (alphaDelta > 0.02f) {
			alphaDelta = 0;
			alpha -= 5;
			
			if (alpha >= 0) {
				sprite.color = new Color(1, 1, 1, alpha / 255);
			} else {
				live = false;
				DestroyItem();
			}
		}
	}
}
