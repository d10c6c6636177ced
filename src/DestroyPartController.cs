/*
 * Explosion debris with a random spin, a speed of 50 to 79 and any direction, plus an optional
 * smoke puff at spawn. Update turns it by a fixed angle per frame, so spin depends on frame rate,
 * moves it, and despawns it after one second.
 */
using UnityEngine;

public class DestroyPartController : PoolableItemController {

	private float alpha;

	private tk2dBaseSprite sprite;
	
	private float rotateAngle;
	private float speed;
	private Vector3 direction;
	
	private float alphaDelta = 0;
	
	private float liveDelta = 0;
	
	private bool live = false;

    /// <summary>
    /// Inspector toggles. Only withSmoke is read in this class.
    /// </summary>
    public bool withExplosion = true;
    public bool withSmoke = true;

	private void Awake() {
        base.Awake();

        PoolName = SpawnParams.EXPLOSION_POOL_NAME;
        itemStatic = false;

        sprite = GetComponent<tk2dBaseSprite>();
	}
	
	public void OnSpawned() {

		alpha = 255.0f;

		live = true;

        liveDelta = 0;

		rotateAngle = Random.Range(0.1f, 1.0f);
		rotateAngle = GameUtils.RandBool() ? rotateAngle : -rotateAngle;

		speed = Random.Range(50, 80);

		direction = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.forward) * Vector3.down;

        if(withSmoke) {
            spawnController.SpawnExplosionSmoke(transform.localPosition, transform);
        }
	}

    void Update() {
		
		if(!live) {
			return;
		}
		
		transform.Rotate (
			new Vector3 (0.0f, 0.0f, rotateAngle), 
			Space.Self);
		
		transform.Translate (
			direction * speed * Time.deltaTime, 
			Space.World);

        liveDelta += Time.deltaTime;
		
		if(liveDelta > 1.0f) {
			liveDelta = 0;
			
			live = false;
			DestroyItem();
		}
		
		
    }
}
