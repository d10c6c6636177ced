/*
 * Drives a pooled plane obstacle that crosses the screen once. Awake measures the sprite.
 * InitPlane and StartFlying both read FromLeft, so it must be set before they are called, and
 * InitPlane has to come first to park the plane off-screen. When the tween ends, AirplaneDone
 * hands the plane back to the pool, and OnDespawned restores full opacity for the next reuse.
 */
using UnityEngine;

public class ObstacleAirplaneController : PoolableItemController {
	
	private bool _fromLeft;
	
	private tk2dSprite sprite;
	private float spriteWidth;
	protected Color transparentColor = new Color(1f, 1f, 1f, 0.39215687f);
	protected Color normalColor = new Color(1f, 1f, 1f, 1f);
	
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
	
	///////////////////////////////////////////////////////
	////////////////// MONO BEHAVIOUR METHODS
	///////////////////////////////////////////////////////
	void Awake() {
		base.Awake();

		PoolName = SpawnParams.OBSTACLES_POOL_NAME;
		
		sprite = GetComponent<tk2dSprite>();
		
		spriteWidth = sprite.GetBounds().size.x;
	}
	
	void OnSpawned() {
	}
	
	///////////////////////////////////////////////////////
	////////////////// PUBLIC METHODS
	///////////////////////////////////////////////////////
	public void InitPlane() {
		Vector3 pos;
		
		// The plane starts one full sprite width beyond the edge it enters from, for example x =
		// -width when it comes from the left.
		float x = _fromLeft ? -spriteWidth : GScreen.width + spriteWidth;
		if(!_fromLeft) {
			transform.localRotation = new Quaternion(0, 0, 180, 0);
		}
		
		// Five sixths of the screen height, for example 800 on a 960-high screen.
		float y = GScreen.height / 2 + GScreen.height / 3;
		float z = SpawnParams.Z_OBSTACLES;
		pos = new Vector3(x, y, z);
		
		this.transform.position = pos;
		
		// With goggles active the plane is drawn semi-transparent, at alpha about 0.39, instead of
		// opaque.
		if(GameState.GOGGLES_ACTIVE) {
			sprite.color = transparentColor;
		} else {
			sprite.color = normalColor;
		}
	}
	
	void OnDespawned() {
		sprite.color = normalColor;
	}

	public void StartFlying() {
		// The plane ends half a width past the opposite edge and a tenth of the height below the
		// bottom. It moves linearly over 5 seconds.
		float x = _fromLeft ? GScreen.width + spriteWidth / 2 : -spriteWidth / 2;
		float y = -GScreen.height / 10;
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", x,
			"y", y,
			"time", 5,
			"oncomplete", "AirplaneDone",
			"easetype", iTween.EaseType.linear,
			"islocal", true
		));
		
		MusicManager.GetInstance().PlaySound("plane");
	}
	
	///////////////////////////////////////////////////////
	////////////////// PRIVATE METHODS
	///////////////////////////////////////////////////////
	private void AirplaneDone() {
		DestroyItem();
	}
}
