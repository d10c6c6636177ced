/*
 * Short-lived fading sprite from the collectibles pool. Each spawn picks a random spin side, speed
 * and heading, and Update moves, spins and fades it. Once 0.7 s of real time have passed, it
 * returns itself through DestroyItem.
 */
using UnityEngine;

public class BankCarItemController : PoolableItemController {

	private float liveTime;
	
	private float lastTime;
	
	private float alpha = 255f;
	
	private tk2dSprite sprite;
	
	private bool back;
	
	private float speed;

	private Vector3 direction;

	private void Awake()
	{
		base.Awake();
		
		PoolName = SpawnParams.COLLECTIBLES_POOL_NAME;
		
		itemStatic = true;
		
		sprite = GetComponent<tk2dSprite>();
	}

	private void OnSpawned()
	{
		liveTime = 0f;
		
		lastTime = Time.realtimeSinceStartup;
		
		alpha = 255f;
		
		sprite.color = Color.white;
		
		back = GameUtils.RandBool();
		
		speed = Random.Range(150, 250);
		
		// Rotates down by a whole-degree angle from -180 to 179 around Z. Translate uses
		// Space.Self while the sprite also spins, so the path curves.
		direction = Quaternion.AngleAxis(Random.Range(-180,180),Vector3.forward) * Vector3.down;
	}

	private void Update()
	{	
		// Lifetime uses real time, so it keeps counting when the time scale is zero, while
		// movement below uses Time.deltaTime.
		float deltatime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		
		liveTime = liveTime + deltatime;
		
		alpha = alpha - 1;
		sprite.color = new Color(1, 1, 1, alpha/255);
		
		transform.Translate(direction * speed * Time.deltaTime, Space.Self);
		
		if (back)
		{
			transform.Rotate(Vector3.back * Time.deltaTime * 100);
		} 
		else 
		{
			transform.Rotate(Vector3.forward * Time.deltaTime * 100);
		}
		
		if (liveTime > 0.7f)
		{
			DestroyItem();
		}
	}
}
