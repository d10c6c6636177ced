/*
 * Moves a pooled, semi-transparent cloud obstacle diagonally across the screen. FromLeft and YPos
 * must be set before InitCloud places the cloud just off the edge it enters from. StartFlying then
 * tweens it down and across over 12 to 13 seconds, and CloudDone returns it to the pool.
 * OnDespawned resets its colour for reuse.
 */
using UnityEngine;

public class ObstacleCloudController : PoolableItemController {
	
	private bool _fromLeft;
	private float _yPos;
	
	private tk2dSprite sprite;
	private float spriteWidth;
	protected Color transparentColor = new Color(1f, 1f, 1f, 0.3137255f);
	protected Color normalColor = new Color(1f, 1f, 1f, 0.78431374f);
	
	///////////////////////////////////////////////////////
	////////////////// PROPERTIES
	///////////////////////////////////////////////////////
	public bool FromLeft {
		get {
			return this._fromLeft;
		}
		set {
			_fromLeft = value;
		}
	}
	
	public float YPos {
		get {
			return this._yPos;
		}
		set {
			_yPos = value;
		}
	}
	
	///////////////////////////////////////////////////////
	////////////////// MONO BEHAVIOUR METHODS
	///////////////////////////////////////////////////////
	void Awake() {
		base.Awake();

		PoolName =  SpawnParams.OBSTACLES_POOL_NAME;

		// The tint and width come from the child named "cloud", not from this object.
		sprite = GameUtils.FindChild(gameObject, "cloud").GetComponent<tk2dSprite>();
		
		spriteWidth = sprite.GetBounds().size.x;
	}
	
	void OnSpawned() {
	}
	
	void OnDespawned() {
		sprite.color = normalColor;
	}
	
	///////////////////////////////////////////////////////
	////////////////// PUBLIC METHODS
	///////////////////////////////////////////////////////
	public void InitCloud() {
		Vector3 pos;
		
		float x;
		if(_fromLeft) {
			// A random offset staggers the clouds. With a 200-wide sprite, a cloud from the left
			// starts between x = -200 and x = -100.
			x = -spriteWidth / 2 - Random.Range(0, spriteWidth / 2);
		} else {
			x = GScreen.width + spriteWidth / 2 + Random.Range(0, spriteWidth / 2);
		}
		
		float z = SpawnParams.Z_OBSTACLES;
		pos = new Vector3(x, _yPos, z);
		
		transform.localPosition = pos;
		
		if(GameState.GOGGLES_ACTIVE) {
			sprite.color = transparentColor;
		} else {
			sprite.color = normalColor;
		}
	}
	
	public void StartFlying() {
		float x;
		float y;
		
		// A cloud from the left moves right by the screen width plus three sprite widths and drops
		// two screen heights. A cloud from the right goes to x = -3 widths and drops one height,
		// so the two directions descend at different slopes.
		if(_fromLeft) {
			x = transform.localPosition.x + GScreen.width + 3 * spriteWidth;
			y = transform.localPosition.y - 2 * GScreen.height;
		} else {
			x = -3 * spriteWidth;
			y = transform.localPosition.y - 1 * GScreen.height;
		}
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", x,
			"y", y,
			"time", Random.Range(12f, 13f),
			"oncomplete", "CloudDone",
			"easetype", iTween.EaseType.linear,
			"islocal", true
		));
	}
	
	///////////////////////////////////////////////////////
	////////////////// PRIVATE METHODS
	///////////////////////////////////////////////////////
	private void CloudDone() {
		DestroyItem();
	}
}
