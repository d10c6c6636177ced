/*
 * Short-lived sparkle that flies in a random direction at 100 to 199 units per second and fades
 * out. Every 0.05 seconds the alpha drops 20 out of 255. After 12 steps it reaches 15, and the
 * 13th goes negative, so the particle despawns after about 0.65 seconds.
 */
using UnityEngine;

public class CollectParticleController : PoolableItemController {

	private float alpha;

	private tk2dBaseSprite sprite;
	
	private float rotateAngle;
	private float speed;
	private Vector3 direction;
	
	private float alphaDelta = 0;
	
	private bool live = false;

	private void Awake() {
        base.Awake();

        PoolName = SpawnParams.COLLECTIBLES_POOL_NAME;

        sprite = GetComponent<tk2dBaseSprite>();
	}
	
	public void OnSpawned() {

		alpha = 255.0f;

		live = true;

		rotateAngle = Random.Range(5, 15);
		rotateAngle = GameUtils.RandBool() ? rotateAngle : -rotateAngle;
		
		speed = Random.Range(100, 200);

		direction = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.forward) * Vector3.down;
	}

    void Update() {
		
		if(!live) {
			return;
		}
		
		transform.Translate (
			direction * speed * Time.deltaTime, 
			Space.World);
		
		alphaDelta += Time.deltaTime;
		
		if(alphaDelta > 0.05f) {
			alphaDelta = 0;
			
			alpha -= 20.0f;
			
			if(alpha >= 0.0f) {
				sprite.color = new Color(1.0f, 1.0f, 1.0f, alpha / 255.0f);
			} else {
				live = false;
				DestroyItem();
			}
		}
		
		
    }
}
