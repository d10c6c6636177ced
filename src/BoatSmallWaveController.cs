/*
 * Wave sprite from the vehicle pool that slides down in world space at WaveSpeed. It fades from
 * alpha 200 by 5 per step and returns itself through DestroyItem once alpha drops below zero.
 */
using UnityEngine;

public class BoatSmallWaveController : PoolableItemController {

	private float _speed = 300;

	public float WaveSpeed
	{
		set { _speed = value; }
		get { return _speed; }
	}

	private float alpha;

	private tk2dBaseSprite sprite;

	public void OnSpawned()
	{
		alpha = 200;

		live = true;
	}

	private void Awake()
	{
		base.Awake();
		
		PoolName = SpawnParams.VEHICLES_POOL_NAME;
		
		itemStatic = true;	

		sprite = GetComponent<tk2dBaseSprite>();
	}

	private float alphaDelta;

	private bool live;

	private void Update()
	{
		if (!live)
		{
			return;
		}

		transform.Translate(Vector3.down * Time.deltaTime * _speed, Space.World);

		alphaDelta = alphaDelta + Time.deltaTime;
		// Only one fade step runs per frame, and only after more than 0.02 s have built up; 40
		// steps reach 0, and the 41st destroys.
		if (alphaDelta > 0.02f)
		{
			alphaDelta = 0;

			alpha = alpha - 5;

			if (alpha >= 0)
			{
				sprite.color = new Color(1, 1, 1, alpha / 255);
			}
			else
			{
				live = false;
				DestroyItem();
			}
		}
	}
}
